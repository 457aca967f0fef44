using System.Windows.Forms;

namespace Elnenor.QuickCut.UI.Binding
{
    /// <summary>
    /// Binds a bool property of a control to the negation of a bool data member.
    /// </summary>
    public class InverseBooleanBinding : System.Windows.Forms.Binding
    {
        public InverseBooleanBinding(string propertyName, object dataSource, string dataMember)
            : base(propertyName, dataSource, dataMember)
        {
        }

        protected override void OnFormat(ConvertEventArgs cevent)
        {
            base.OnFormat(cevent);
            cevent.Value = !(bool)cevent.Value;
        }

        protected override void OnParse(ConvertEventArgs cevent)
        {
            base.OnParse(cevent);
            cevent.Value = !(bool)cevent.Value;
        }
    }
}
