/*
 * Defines the contract that each online login backend implements (authenticate, check, invalidate,
 * report its type) and lists the selectable backends.
 */
using System;

namespace Arena.Services
{
    public interface IService
    {
        bool IsService( Service service );

        /// <summary>
        /// The outcome comes back later through the callback as a success flag and a string.
        /// </summary>
        void Authenticate( Action< bool, string > callback );

        bool isAuthenticated();

        /// <summary>
        /// Invalidates authentication key.
        /// </summary>
        void Invalidate();

        Service ServiceType();
    }

    public enum Service
    {
        Dummy,
        PlayerIO,
        Facebook,
        GooglePlayGame,
        GameCenter
    }
}
