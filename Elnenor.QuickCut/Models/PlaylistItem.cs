/*
 * A playlist entry pairing a source file path with its marker regions; each new item gets a fresh
 * GUID string Id and an empty, non-null region list.
 */
namespace Elnenor.QuickCut.Models
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Elnenor.QuickCut.Core;
    using Elnenor.QuickCut.UI.ViewModels;

    using Newtonsoft.Json;

    public class PlaylistItem
    {
        public string Id { get; set; }

        public string Source { get; set; }

        public PlaylistItem()
        {
            Id = Guid.NewGuid().ToString();

            MarkerRegions = new List<MarkerRegion>();
        }

        public List<MarkerRegion> MarkerRegions { get; set; }

        /// <summary>
        /// Shows only the file name, so "clips/a.mp4" displays as "a.mp4"; a null Source yields an
        /// empty string.
        /// </summary>
        public override string ToString()
        {
            return Path.GetFileName(Source ?? "");
        }
    }
}
