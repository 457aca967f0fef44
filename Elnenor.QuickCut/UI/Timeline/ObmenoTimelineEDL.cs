using System.Collections.Generic;
using System.IO;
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
            get;
            set;
        }

        #endregion

        #region Utilities

        public static ObmenoTimelineEDL LoadFromFile(string filePath)
        {
            var contents = File.ReadAllText(filePath);

            return JsonConvert.DeserializeObject<ObmenoTimelineEDL>(contents);
        }

        public void SaveToFile(string filePath)
        {
            var contents = JsonConvert.SerializeObject(this);

            File.WriteAllText(filePath, contents);
        }
        #endregion
    }
}
