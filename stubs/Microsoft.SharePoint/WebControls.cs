// Stand-in for the SharePoint server's web controls that the page uses.
using System.Collections;
using System.Linq;
using System.Web.UI.WebControls;

namespace Microsoft.SharePoint.WebControls
{
    public class LayoutsPageBase : System.Web.UI.Page
    {
    }

    // The account typed by the user; Accounts holds its entries, separated by ';', and is empty when nothing was typed.
    public class PeopleEditor : TextBox
    {
        public ArrayList Accounts { get { return new ArrayList(Text.Split(';').Select(a => a.Trim()).Where(a => a.Length > 0).ToArray()); } }
    }
}
