/*
 * Declares an empty panel controller: it adds no fields or methods, so its behaviour is entirely
 * what UIPanelController supplies.
 */
using UnityEngine;

public class ToBeContinuedPanelController : UIPanelController<ToBeContinuedPanelController> {
    #region Constants

    #endregion

    #region Member Fields

    #endregion

    #region Member UI Fields

    #endregion

    #region Properties

    #endregion

    #region Unity lifecycle

    #endregion

    #region Public interface

    #endregion

    #region Overrides


    #endregion

    #region Utilities & Miscellaneous

    #endregion
}
