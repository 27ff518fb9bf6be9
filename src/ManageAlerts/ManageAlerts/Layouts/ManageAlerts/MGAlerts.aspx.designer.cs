namespace ManageAlerts.Layouts.ManageAlerts
{
    public partial class MGAlerts
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.DropDownList Lists;

        protected global::System.Web.UI.WebControls.GridView Users;

        protected global::System.Web.UI.WebControls.Label Attention;

        protected global::Microsoft.SharePoint.WebControls.PeopleEditor PeopleEditor1;

        protected global::System.Web.UI.WebControls.LinkButton Links;

        protected global::System.Web.UI.WebControls.GridView AlertsGR;

        protected global::System.Web.UI.WebControls.Label Attention1;
    }
}
