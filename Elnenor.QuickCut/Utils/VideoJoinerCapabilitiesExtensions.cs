using System.Linq;
using Elnenor.QuickCut.Core;

namespace Elnenor.QuickCut.Utils
{
    public static class VideoJoinerCapabilitiesExtensions
    {
        #region IVideoJoinerCapabilities extensions

        public static string GetSaveFilter(this IVideoJoinerCapabilities capabilities)
        {
            if(capabilities == null) return string.Empty;

            //  Project files
            var projectFormat = capabilities.ProjectFormat;

            //  Extensions filter string
            var extensions = string.Join(";",
                capabilities.AllowedExtensions
                .Select(e => "*" + e)
                .ToArray()
                );

            var saveFilter = string.Format(
                "{0} files ({1})|{1}",
                projectFormat,
                extensions
                );

            return saveFilter;
        }

        public static string GetDefaultExtension(this IVideoJoinerCapabilities capabilities)
        {
            if(capabilities == null) return string.Empty;

            return capabilities.AllowedExtensions.First();
        }

        #endregion
    }
}
