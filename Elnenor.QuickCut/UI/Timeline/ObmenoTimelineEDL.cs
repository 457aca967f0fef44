using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Elnenor.QuickCut.Models;
using Newtonsoft.Json;

namespace Elnenor.QuickCut.UI.Timeline
{
    [XmlRoot(ElementName = "TimelineEDL")]
    public class ObmenoTimelineEDL
    {
        #region  Properties

        [XmlElement(ElementName = "Region")]
        public List<MarkerRegion> Regions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        #endregion

        #region Utilities

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ObmenoTimelineEDL LoadFromFile(string filePath)
        {
            var contents = File.ReadAllText(filePath);

            return JsonConvert.DeserializeObject<ObmenoTimelineEDL>(contents);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveToFile(string filePath)
        {
            var contents = JsonConvert.SerializeObject(this);

            File.WriteAllText(filePath, contents);
        }
        #endregion
    }
}
