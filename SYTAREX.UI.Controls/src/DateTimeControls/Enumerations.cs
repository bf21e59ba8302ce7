using System;

namespace SYTAREX.UI.Controls.DateTimeControls
{
    /// <summary>
    /// Available type of date selection.
    /// </summary>
    public enum SelectionType
    {
        /// <summary>
        /// Single has value 0, so it is the default for an unset field.
        /// </summary>
        Single,
        Multiple,
        Week,
    }

    /// <summary>
    /// Available themes.
    /// </summary>
    public enum Themes
    {
        OfficeBlack,
    }

    /// <summary>
    /// Type of the button.
    /// </summary>
    public enum ButtonType
    {
        Image,
        Brush
    }

    /// <summary>
    /// Use to choose desired format type based on it which calendar text box will display respected date using this format.
    /// </summary>
    public enum DateFormatType
    {
        /// <summary>
        /// Member names spell the format pattern. Reordering members shifts their implicit numeric
        /// values.
        /// </summary>
        MMMMddddyyyy,
        MMMddyyyy,
        Mddyyyy,
        Mdyyyy,
        Mdyy,
        yyMMdd,
        yyyyMMdd,
        ddMMMyy,
        ddMMMyyyy
    }

    /// <summary>
    /// Defines available display type.
    /// </summary>
    public enum DisplayType
    {
        /// <summary>
        /// Month has value 0 and is the default when no display type is set.
        /// </summary>
        Month,
        Year,
        Decade
    }

    /// <summary>
    /// Defines available placement types.
    /// </summary>
    public enum PlacementType
    {
        /// <summary>
        /// Right has value 0, so it is the default placement.
        /// </summary>
        Right,
        Left
    }
}
