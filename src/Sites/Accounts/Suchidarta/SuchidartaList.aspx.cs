/*
 * Lists SuchidartaInfo rows in a grid backed by Store1 and SqlDataSource1. Add and edit load
 * SuchidartaAddModify.aspx into AddModifyWindow, with a formType parameter that picks the mode.
 * The selected row's id travels in SelectedDataIdHiddenField: Edit passes it on as selectedId, and
 * the delete reads it after the user agrees in ConfirmBox, whose client script calls
 * DeleteButton_Click as a direct method. ToExcel and ToPdf both turn the grid data submitted as
 * JSON into XML through StoreSubmitDataEventArgs and return it as a download. Excel output comes
 * from an XSL transform, and PDF output from an iTextSharp table.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ext.Net;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Web.Security;
using System.Data.SqlClient;
using IxtaBex.ApplicationLogic;
using IxtaBex.ApplicationLogic.DatabaseLayer;
using IxtaBex.ApplicationLogic.Utility;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Security.Cryptography;

namespace IxtaBex.Sites.Accounts.Suchidarta
{
    public partial class SuchidartaList : BasePageClass
    {
        #region Form Event

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        #endregion


        #region Button Event

        protected void AddNewButton_Click(object sender, DirectEventArgs e)
        {
            // nocache makes the window fetch the form again instead of reusing a cached copy. With
            // formType AddForm the form opens in add mode with a newly built code.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Accounts/Suchidarta/SuchidartaAddModify.aspx', params: { formType: 'AddForm'}, nocache: true}"));
            AddModifyWindow.SetTitle("नयाँ सुचीदर्ता बनाउनुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        protected void EditButton_Click(object sender, DirectEventArgs e)
        {
            string id = SelectedDataIdHiddenField.Value.ToString();
            // JavaScriptStringEncode escapes the id before it is placed inside the single-quoted
            // literal, so a quote or backslash cannot end the string early. An id of 12 gives
            // selectedId: '12'.
            AddModifyWindow.Call("load", new JRawValue("{ url: '/Sites/Accounts/Suchidarta/SuchidartaAddModify.aspx', params: { formType: 'EditForm', selectedId: '" + HttpUtility.JavaScriptStringEncode(id) + "'}, nocache: true}"));
            AddModifyWindow.SetTitle("सुचीदर्ता सम्पादन गर्नुहोस");
            AddModifyWindow.Reload();
            AddModifyWindow.Show();
        }

        /// <summary>
        /// Marked as a direct method so the script in ConfirmBox can call it from the browser once
        /// the user answers yes.
        /// </summary>
        [DirectMethod]
        public void DeleteButton_Click()
        {
            string resultMessage = string.Empty;

            string selectedId = SelectedDataIdHiddenField.Value.ToString();
            if (selectedId == null)
            {
                return;
            }

            string commandText = @"DELETE FROM SuchidartaInfo WHERE SuchidartaId=@SuchidartaId;";
            using (SqlCommand objCommand = new SqlCommand(commandText))
            {
                // The id is passed as the text read from the hidden field.
                objCommand.Parameters.AddWithValue("@SuchidartaId", selectedId);

                try
                {
                    resultMessage = DatabaseOperationClass.ExecuteNonQuery(objCommand);

                    if (resultMessage == "1")
                    {
                        MessageBoxClass.ShowInformationMessage("सुचीदर्ताको विवरण हटाईएको छ!");
                        // On success the grid reloads and Edit and Delete are disabled. Clearing
                        // the hidden field then drops the id of the removed row.
                        Ext.Net.ExtNet.AddScript("Store1.reload(); DeleteButton.disable(); EditButton.disable();");
                        SelectedDataIdHiddenField.SetValue(null);
                    }
                    else
                    {
                        MessageBoxClass.ShowUserFriendlyErrorMessage(resultMessage); 
                        return;
                    }
                }
                catch (SqlException ex)
                {
                    // Shown as "<number> ~ <message>", the same format used by the add/modify
                    // form.
                    MessageBoxClass.ShowUserFriendlyErrorMessage(string.Format("{0} ~ {1}", ex.Number.ToString(), ex.Message)); 
                }
            }
        }

        protected void FiscalYearComboBox_Select(object sender, DirectEventArgs e)
        {
            // The select command is replaced and its parameters cleared before the new one is
            // added, so repeated selections never collect duplicate FiscalYearId parameters. Rows
            // come back in SuchidartaId order.
            SqlDataSource1.SelectCommand = "SELECT * FROM [SuchidartaInfo] WHERE FiscalYearId=@FiscalYearId ORDER BY SuchidartaId;";
            SqlDataSource1.SelectParameters.Clear();
            SqlDataSource1.SelectParameters.Add("FiscalYearId", FiscalYearComboBox.SelectedItem.Value);
            Store1.DataBind();
        }
        #endregion


        #region Ext.Net Direct Event

        [DirectMethod]
        public void ConfirmBox()
        {
            // The third argument is browser-side JavaScript run when the box closes; only the
            // 'yes' button starts the delete.
            X.Msg.Confirm("IXVOTIA", "के तपाई यो सुचीदर्ता हटाउन चाहनुहुन्छ?",
                "if (buttonId == 'yes') { Ext.net.DirectMethods.DeleteButton_Click() }").Show();
        }


        protected void ToExcel(object sender, EventArgs e)
        {
            // Despite its name, the hidden field holds the grid's submitted JSON, which
            // StoreSubmitDataEventArgs turns into XML.
            string json = FormatTypeHiddenField.Value.ToString();
            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(json, null);
            XmlNode xml = eSubmit.Xml;

            // Clearing the response first means only the transformed data is sent; Response.End
            // then stops the rest of the page from writing.
            Response.Clear();
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Disposition", "attachment; filename=submittedData.xls");

            System.Xml.Xsl.XslCompiledTransform xtExcel = new System.Xml.Xsl.XslCompiledTransform();

            xtExcel.Load(Server.MapPath("/Resources/Others/Excel.xsl"));
            // The XSL output is written straight to the response stream, with no copy in between.
            xtExcel.Transform(xml, null, Response.OutputStream);
            Response.End();
        }

        protected void ToPdf(object sender, EventArgs e)
        {
            // The PDF is built in memory and copied into the response only after doc.Close has
            // finished it.
            MemoryStream ms = new MemoryStream();

            // A4 page rotated to landscape, with 10-point margins on every side.
            Document doc = new Document(PageSize.A4.Rotate(), 10, 10, 10, 10);

            PdfWriter writer = PdfWriter.GetInstance(doc, ms);

            DataSet data = null;
            
            string json = FormatTypeHiddenField.Value.ToString();

            StoreSubmitDataEventArgs eSubmit = new StoreSubmitDataEventArgs(json, null);
            XmlNode xml = eSubmit.Xml;

            if (xml != null)
            {
                // DTD processing is prohibited on the reader. The DataSet infers its columns from
                // the submitted XML, so the PDF columns follow the grid data.
                XmlTextReader xmlReader = new XmlTextReader(xml.OuterXml, XmlNodeType.Element, null);
                xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                data = new DataSet();
                data.ReadXml(xmlReader, XmlReadMode.InferSchema);

                if (data.Tables.Count == 0)
                {
                    // With no table nothing is written to the response.
                    return;
                }

                int columnCount = 0;
                columnCount = data.Tables[0].Columns.Count;

                // One PDF column per data column. Cells are added in row order, so the first
                // columnCount cells form the header row, which HeaderRows = 1 repeats on each new
                // page.
                PdfPTable table = new PdfPTable(columnCount);
                table.DefaultCell.Padding = 4;
                table.WidthPercentage = 100;
                table.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;
                table.DefaultCell.VerticalAlignment = Element.ALIGN_MIDDLE;
                table.HeaderRows = 1;

                table.DefaultCell.BorderWidth = 1;
                table.DefaultCell.BorderColor = new BaseColor(193, 211, 236);
                table.DefaultCell.BackgroundColor = new BaseColor(255, 255, 255);

                for (int i = 0; i <= columnCount - 1; i++)
                {
                    // Header text is the inferred column name, drawn in bold blue Tahoma 10.
                    table.AddCell(new Phrase(data.Tables[0].Columns[i].ColumnName, FontFactory.GetFont("Tahoma", 10, Font.BOLD, new BaseColor(21, 66, 157))));
                }

                foreach (DataRow row in data.Tables[0].Rows)
                {
                    for (int i = 0; i <= columnCount - 1; i++)
                    {
                        table.DefaultCell.BorderColor = new BaseColor(193, 211, 236);
                        // Cell text is the value's ToString(), so DBNull prints as an empty cell.
                        table.AddCell(new Phrase(row[i].ToString(), FontFactory.GetFont("Tahoma", 9, Font.NORMAL, new BaseColor(80, 80, 80))));
                    }
                }

                // The table is built before the document is opened. Content must be added between
                // Open and Close: two blank lines, the grid title, the table, then the print time
                // and the footer.
                doc.Open();

                doc.Add(new Phrase(Environment.NewLine));
                doc.Add(new Phrase(Environment.NewLine));
                doc.Add(new Phrase(GridPanel1.Title, FontFactory.GetFont("Trebuchet MS", 18, Font.BOLD, new BaseColor(21, 66, 157))));
                doc.Add(table);

                doc.Add(new Phrase(Environment.NewLine));

                doc.Add(new Phrase("Printed On: " + DateTime.Now.ToString(), FontFactory.GetFont("Tahoma", 9, Font.NORMAL, new BaseColor(80, 80, 80))));

                doc.Add(new Phrase(Environment.NewLine));

                doc.Add(new Phrase("Powered By: IXVOTIA | All Rights Reserved", FontFactory.GetFont("Tahoma", 9, Font.NORMAL, new BaseColor(80, 80, 80))));
                // Close completes the PDF in the MemoryStream; ms.ToArray() is called only after
                // this.
                doc.Close();
                Response.ContentType = "application/pdf";
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.AppendHeader("Content-Type", "application/pdf");

                // The file name is the grid title plus ".pdf"; a title of "List" gives "List.pdf".
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + GridPanel1.Title + ".pdf");
                byte[] pdfBytes = ms.ToArray();
                Response.OutputStream.Write(pdfBytes, 0, pdfBytes.Length);
                Response.OutputStream.Flush();
                Response.OutputStream.Close();


            }
        }

        #endregion

    }
}
