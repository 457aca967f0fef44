/*
 * Serializable enum of MXF edit types; None is its default value.
 */
using System;

namespace Elnenor.QuickCut.Core
{
    [Serializable]
    public enum MXFEditType
    {
        None,
        Generic,
        IMX,
        XDCAMHD
    }
}
