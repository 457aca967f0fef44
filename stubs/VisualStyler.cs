// Stand-in for SkinSoft.VisualStyler, the skinning component (a renderer): it applies no style.
using System.ComponentModel;
using System.Windows.Forms;

namespace SkinSoft.VisualStyler.Licensing
{
    public class VisualStylerLicense
    {
    }
}

namespace SkinSoft.VisualStyler
{
    public class VisualStyler : Component, ISupportInitialize
    {
        public VisualStyler(IContainer container)
        {
            container.Add(this);
        }

        public Form HostForm { get; set; }

        public Licensing.VisualStylerLicense License { get; set; }

        public void LoadVisualStyle(string folder, string styleFile)
        {
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
