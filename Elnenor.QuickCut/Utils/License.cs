/*
 * Declares a disposable license controller, started through Start, that signals through
 * LicenseValid and LicenseInvalid events. Enums for stream kinds, info kinds, info options and
 * file options sit beside it.
 */
using System;

namespace Elnenor.QuickCut.Utils
{
    public interface ILicenseController : IDisposable
    {
        event EventHandler LicenseInvalid;
        event EventHandler LicenseValid;
        void Start();
    }

    public enum StreamKind
    {
        General,
        Video,
        Audio,
        Text,
        Chapters,
        Image
    }

    public enum InfoKind
    {
        Name,
        Text,
        Measure,
        Options,
        NameText,
        MeasureText,
        Info,
        HowTo
    }

    public enum InfoOptions
    {
        ShowInInform,
        Support,
        ShowInSupported,
        TypeOfValue
    }

    public enum InfoFileOptions
    {
        FileOption_Nothing,
        FileOption_NoRecursive,
        FileOption_CloseAll,
        /// <summary>
        /// FileOption_Max is set explicitly to 4, while the three members before it take 0, 1 and
        /// 2.
        /// </summary>
        FileOption_Max = 4
    }
}
