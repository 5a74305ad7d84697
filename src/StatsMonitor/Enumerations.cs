namespace StatsMonitor
{
    /// <summary>
    /// Byte-backed, so every style and mode value must stay within 0-255.
    /// </summary>
    public enum SMMode : byte
    {
        Active,
        Inactive,
        Passive
    }

    public enum SMStyle : byte
    {
        Minimal,
        StatsOnly,
        Standard,
        Full,
        BLE
    }

    public enum SMAlignment : byte
    {
        /// <summary>
        /// Implicit values run clockwise from the top-left corner, UpperLeft 0 to LowerLeft 5.
        /// </summary>
        UpperLeft,
        UpperCenter,
        UpperRight,
        LowerRight,
        LowerCenter,
        LowerLeft
    }

    public enum SMRenderMode : byte
    {
        Overlay,
        Camera
    }

    public enum SMTheme : byte
    {
        Default,
        Plain,
        Opaque,
        Oblique
    }
}


namespace StatsMonitor
{
    internal enum SMViewInvalidationType : byte
    {
        /// <summary>
        /// Invalidate everything.
        /// </summary>
        All,
        /// <summary>
        /// Only invalidate the current style.
        /// </summary>
        Style,
        /// <summary>
        /// Invalidate everything except the current style.
        /// </summary>
        Layout
    }
}
