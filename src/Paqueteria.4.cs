/*
 * Fills an Excel invoice template with the form's sender fields and invoice grid, then exports it
 * as a PDF where the user chooses, optionally also saves an .xls copy, and opens the PDF. Excel
 * runs through COM interop and is quit on both the normal and the error path. After any run that
 * does not throw, vGenerarFactura is cleared and the manifest button is shown. The other handlers
 * enable three links or hand off to the label, invoice and manifest routines, and Dispose releases
 * the designer's components.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.IO;
using System.Reflection;
using Excel = Microsoft.Office.Interop.Excel;

namespace Paqueteria
{
    public partial class Paqueteria : Form
    {
        private void btnGenerarFacturaPDF_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            // The template is looked up beside the executable, so it must be installed in a
            // Plantillas subfolder there.
            string pathExcelTemplate = Application.StartupPath + @"\Plantillas\Plantilla_Factura.xlsx";
            Excel.Application myAplication = null;
            try
            {
                // Checking first means a missing template never starts an Excel process.
                if (!File.Exists(pathExcelTemplate))
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show("La plantilla de la factura no fue encontrada. Debe reinstalar la aplicación para reponerla", "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    return;
                }
                myAplication = new Excel.Application();
                var libros_trabajo = myAplication.Workbooks;
                var libro_trabajo = libros_trabajo.Open(pathExcelTemplate);
                var hoja_trabajo = (Excel.Worksheet)libro_trabajo.Sheets[1];

                // Cells take (row, column), so this code is tied to the template's layout, and the
                // house number is written twice, at B18 and G10.
                hoja_trabajo.Cells[11, 2] = txtRemitente.Text;
                hoja_trabajo.Cells[13, 2] = txtDirRemitente.Text;
                hoja_trabajo.Cells[15, 2] = txtTelefRemitente.Text;
                hoja_trabajo.Cells[17, 2] = txtNroGuia.Text;
                hoja_trabajo.Cells[18, 2] = txtNroHouse.Text;
                hoja_trabajo.Cells[10, 7] = txtNroHouse.Text;
                hoja_trabajo.Cells[11, 7] = FechaFactura.Text;
                // Grid row i goes to sheet row 22 + i, so three rows fill rows 22 to 24, and grid
                // cells 2 to 7 go to sheet columns 3 to 8.
                for (int i = 0; i < dgDatosFactura.RowCount; i++)
                {
                    hoja_trabajo.Cells[i + 22, 2] = dgDatosFactura.Rows[i].Cells[0].Value;
                    // The second grid cells go in column 2 below the rows, after one blank row, so
                    // with one row it lands in sheet row 24.
                    hoja_trabajo.Cells[i + dgDatosFactura.RowCount + 23, 2] = dgDatosFactura.Rows[i].Cells[1].Value;
                    hoja_trabajo.Cells[i + 22, 3] = dgDatosFactura.Rows[i].Cells[2].Value;
                    hoja_trabajo.Cells[i + 22, 4] = dgDatosFactura.Rows[i].Cells[3].Value;
                    hoja_trabajo.Cells[i + 22, 5] = dgDatosFactura.Rows[i].Cells[4].Value;
                    hoja_trabajo.Cells[i + 22, 6] = dgDatosFactura.Rows[i].Cells[5].Value;
                    hoja_trabajo.Cells[i + 22, 7] = dgDatosFactura.Rows[i].Cells[6].Value;
                    hoja_trabajo.Cells[i + 22, 8] = dgDatosFactura.Rows[i].Cells[7].Value;
                }
                Cursor = Cursors.Default;
                sFD.InitialDirectory = vDirDestino;
                sFD.Filter = "Documento PDF|*.pdf";
                sFD.FileName = "Factura " + txtNroHouse.Text;
                // Both branches close the workbook without saving, so the template file on disk is
                // never changed.
                if (sFD.ShowDialog() == DialogResult.OK)
                {
                    libro_trabajo.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, sFD.FileName);
                    if (cboxCopiaFactura.Checked)
                    {
                        // The last three characters are replaced, so "Factura 123.pdf" becomes
                        // "Factura 123.xls", which relies on the name ending in the filter's pdf
                        // extension.
                        string vNewFileName = sFD.FileName.Substring(0, sFD.FileName.Length - 3) + "xls";
                        if (File.Exists(vNewFileName)) File.Delete(vNewFileName);
                        // Deleting the old copy and turning off alerts lets SaveAs to the older
                        // Excel 97-2003 format finish without prompting the user.
                        myAplication.DisplayAlerts = false;
                        libro_trabajo.SaveAs(vNewFileName, Excel.XlFileFormat.xlExcel8, Missing.Value,
                                      Missing.Value, Missing.Value, Missing.Value,
                                      Excel.XlSaveAsAccessMode.xlNoChange, Missing.Value,
                                      Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                    }
                    libro_trabajo.Close(false, Missing.Value, Missing.Value);
                    // Opens the exported PDF with whatever program the system associates with it.
                    System.Diagnostics.Process.Start(sFD.FileName);
                }
                else
                    libro_trabajo.Close(false, Missing.Value, Missing.Value);
                myAplication.Application.Quit();
                myAplication.Quit();
                // This runs even when the save dialog was cancelled, so cancelling still counts as
                // a finished invoice step.
                vGenerarFactura = false;
                btnConformarManifiesto.Visible = true;
            }
            catch (Exception err)
            {
                Cursor = Cursors.Default;
                // Excel may not have started if the failure came before its creation. Without
                // alerts it quits without asking to save the filled template.
                if (myAplication != null)
                {
                    myAplication.DisplayAlerts = false;
                    myAplication.Application.Quit();
                }
                MessageBox.Show(err.Message, "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
            }
        }

        private void lnkDescargaApp_OpenLink(object sender, DevExpress.XtraEditors.Controls.OpenLinkEventArgs e)
        {
            // Following the download link enables the label, manifest and invoice links together.
            lnkEtiqueta.Enabled = true;
            lnkManifiesto.Enabled = true;
            lnkFactura.Enabled = true;
        }

        private void btnConformarEtiqueta_Click_1(object sender, EventArgs e)
        {
            ConformarEtiqueta();
        }

        private void btnConformarFactura_Click(object sender, EventArgs e)
        {
            ConformarFactura();
        }

        private void btnConformarManifiesto_Click(object sender, EventArgs e)
        {
            ConformarManifiesto();
        }

        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
