/*
 * Compile-time constants holding the game version number and the Facebook application identifier.
 */
using System;

public static class Config
{
    public const double Version = 1.1;
    public const string FacebookId = "YOUR_FACEBOOK_APP_ID";
}
