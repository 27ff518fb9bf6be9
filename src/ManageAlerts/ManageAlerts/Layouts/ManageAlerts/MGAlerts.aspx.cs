/*
 * Shows the SharePoint alerts of the current web in two ways: by list and by user. On first load,
 * the dropdown is filled with the web's lists, each keyed by its ID. Choosing a list calls
 * GetAlerts, and clicking the link calls GetAlertByUser. Both turn each alert into a four-field
 * string joined by semicolons, which the handlers split back into a four-column DataTable and bind
 * to a grid. GetAlerts also writes its own error text into the Attention label, and the list
 * handler then checks that label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Data;
using System.Web.UI.WebControls;

namespace ManageAlerts.Layouts.ManageAlerts
{
    public partial class MGAlerts : LayoutsPageBase
    {

        /// <summary>
        /// Runs on every request, but the !IsPostBack test in the loop condition adds items only on
        /// the first load. On a postback the loop runs zero times, so the dropdown keeps the items
        /// it already has and no duplicates are added.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            SPListCollection mylist = GetLists();
            for (int i = 0; !IsPostBack && i < mylist.Count; i++)
            {
                // The item value is the list's Guid as a string, which GetAlerts parses back with
                // new Guid.
                Lists.Items.Add(new System.Web.UI.WebControls.ListItem(mylist[i].Title, mylist[i].ID.ToString()));
            }
        }

        protected void Lists_SelectedIndexChanged(object sender, EventArgs e)
        {

            // The label is cleared before GetAlerts runs because GetAlerts may write an error
            // message into it.
            Attention.Text = string.Empty;
            Users.DataSource = null;
            Users.DataBind();
            string[] alerts = GetAlerts(Lists.SelectedItem.Value);
            DataColumn dtCol;
            dtCol = new DataColumn("Title", System.Type.GetType("System.String"));
            DataColumn dtCol1;
            dtCol1 = new DataColumn("User", System.Type.GetType("System.String"));
            DataColumn dtCol2;
            dtCol2 = new DataColumn("Item", System.Type.GetType("System.String"));
            DataColumn dtCol3;
            dtCol3 = new DataColumn("AlertType", System.Type.GetType("System.String"));
            DataTable table = new DataTable();
            table.Columns.Add(dtCol);
            table.Columns.Add(dtCol1);
            table.Columns.Add(dtCol2);
            table.Columns.Add(dtCol3);

            if (alerts.Length > 0)
            {
                for (int i = 0; i < alerts.Length; i++)
                {
                    DataRow dr = table.NewRow();
                    // Fields are taken by position, so this relies on no title or name containing
                    // a semicolon. For example, "Docs;Admin;None;List" gives Title Docs, User
                    // Admin, Item None and AlertType List.
                    dr[0] = alerts[i].Split(';')[0];
                    dr[1] = alerts[i].Split(';')[1];
                    dr[2] = alerts[i].Split(';')[2];
                    dr[3] = alerts[i].Split(';')[3];
                    table.Rows.Add(dr);
                }

                Users.DataSource = table;
                Users.DataBind();
            }
            else if (Attention.Text == string.Empty)
            {
                // Reached only when GetAlerts returned nothing without failing. On failure,
                // GetAlerts has already put its error text into Attention, so this message does
                // not replace it.
                Attention.Text = "There isn't any Alert about this list";
            }
        }

        /// <summary>
        /// Looks up the user by login name in the current web and returns one
        /// Title;List;Item;AlertType string per alert, using None for each missing part.
        /// </summary>
        public string[] GetAlertByUser(string UserName)
        {
            List<string> Alertas = new List<string>();
            SPUser user = SPContext.Current.Web.Users[UserName];
            SPAlertCollection alerts;
            alerts = user.Alerts;
            for (int j = 0; j < alerts.Count; j++)
            {
                string Title="None";
                string ListT="None";
                string ItemT="None";
                string AlertType="None";
                // A null alert still adds an entry, with all four fields set to None.
                if (null != alerts[j])
                {

                    if (null != alerts[j].Title)
                    {
                        Title = alerts[j].Title;
                    }

                    if (null != alerts[j].List)
                    {
                        ListT = alerts[j].List.Title;
                    }

                    if (null != alerts[j].Item)
                    {
                        ItemT = alerts[j].Item.Title;
                    }

                    AlertType = alerts[j].AlertType.ToString();

                }


                string alert = Title + ";" + ListT + ";" + ItemT + ";" + AlertType;
                Alertas.Add(alert);
            }
            return Alertas.ToArray();
        }

        protected void Links_Click(object sender, EventArgs e)
        {
            try
            {
                AlertsGR.DataSource = null;
                AlertsGR.DataBind();
                // Only the first account in the people picker is used.
                string[] alerts = GetAlertByUser(PeopleEditor1.Accounts[0].ToString());
                Attention1.Text = string.Empty;

                DataColumn dtCol;
                dtCol = new DataColumn("Title", System.Type.GetType("System.String"));
                DataColumn dtCol1;
                dtCol1 = new DataColumn("List", System.Type.GetType("System.String"));
                DataColumn dtCol2;
                dtCol2 = new DataColumn("Item", System.Type.GetType("System.String"));
                DataColumn dtCol3;
                dtCol3 = new DataColumn("AlertType", System.Type.GetType("System.String"));
                DataTable table = new DataTable();
                table.Columns.Add(dtCol);
                table.Columns.Add(dtCol1);
                table.Columns.Add(dtCol2);
                table.Columns.Add(dtCol3);

                if (alerts.Length > 0)
                {
                    for (int i = 0; i < alerts.Length; i++)
                    {
                        DataRow dr = table.NewRow();
                        dr[0] = alerts[i].Split(';')[0];
                        dr[1] = alerts[i].Split(';')[1];
                        dr[2] = alerts[i].Split(';')[2];
                        dr[3] = alerts[i].Split(';')[3];
                        table.Rows.Add(dr);
                    }

                    AlertsGR.DataSource = table;
                    AlertsGR.DataBind();
                }
                else
                {
                    Attention1.Text = "There isn't any Alert about this user";
                }
            }
            catch (Exception)
            {
                // Any exception, such as no account having been picked, shows the same message as
                // an empty result.
                Attention1.Text = "There isn't any Alert about this user";
            }
        }           
        
        public SPListCollection GetLists()
        {
            return SPContext.Current.Web.Lists;
        }
        
        /// <summary>
        /// Goes through every alert in the current web and keeps those whose list title equals the
        /// selected list's title, formatted as Title;User;Item;AlertType. Because it matches by
        /// title, alerts on other lists with the same title are included too.
        /// </summary>
        public string[] GetAlerts(string listID)
        {
            int n = 0;
            try
            {
                List<string> Alerts = new List<string>();
                // The list comes from the dropdown's current selection.
                SPList list = SPContext.Current.Web.Lists[new Guid(Lists.SelectedItem.Value)];
                string lname = list.Title;
                SPWeb site1 = SPContext.Current.Web;
                // n is declared outside the try so the catch can append the web's alert count to
                // the error text. It stays 0 if the failure happens before this line.
                n = site1.Alerts.Count;


                for (int i = 0; i < site1.Alerts.Count; i++)
                {
                    if (null != site1.Alerts[i].List && site1.Alerts[i].List.Title.Equals(lname))
                    {
                        string Title ="None";
                        string User ="None";    
                        string Item ="None";                    
                        string AlertType = "None";
                        if (null != site1.Alerts[i])
                        {

                            if (null != site1.Alerts[i].Title)
                            {
                                Title = site1.Alerts[i].Title;
                            }

                            if (null != site1.Alerts[i].User)
                            {
                                User = site1.Alerts[i].User.Name;
                            }

                            if (null != site1.Alerts[i].Item)
                            {
                                Item = site1.Alerts[i].Item.Title;
                            }

                            AlertType = site1.Alerts[i].AlertType.ToString();
                        
                        }
                        string alert = Title +";"+ User +";"+ Item + ";" + AlertType;
                        Alerts.Add(alert);
                    }
                }
                return Alerts.ToArray();
            }
            catch (Exception e)
            {
                // Returning an empty array sends the caller to its no-results branch, where the
                // error text set here keeps the standard message from showing.
                string[] NullAlert = { };
                Attention.Text = e.Message + n;
                return NullAlert;
            }
        }


    }
}
