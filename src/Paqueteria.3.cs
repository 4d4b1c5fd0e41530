/*
 * Fills Excel templates with the form's data to produce the shipping label and the manifest as PDF
 * files, keeps the program settings in Config.xml next to the executable, and tracks which edits
 * require the label or invoice to be produced again. The two generator handlers work the same way:
 * open the template through Excel interop, write control values into fixed cells, ask for a PDF
 * path, export it, optionally save an .xls copy, close without saving and quit Excel. The settings
 * fields vAgenteTransitario, vPais, vConsignatario and vDirDestino are shared by the XML loader,
 * the XML writer, the settings loop and both generators. The Validated handlers compare each
 * control's text against the snapshot kept in its Tag and, on a change, set vGenerarEtiqueta or
 * vGenerarFactura and hide the confirm buttons. At startup the Shown handler loads the settings,
 * completes them through the dialog, and then loads the manifest.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors;
using Microsoft.Office.Interop.Excel;
using System.IO;
using System.Xml;
using System.Reflection;
using Zen.Barcode;
using Application = System.Windows.Forms.Application;

namespace Paqueteria
{
    public partial class Paqueteria : Form
    {
        /// <summary>
        /// Builds the label PDF from the label tab's fields and pastes the QR image into the sheet.
        /// vEtiquetaGenerada becomes true only when a PDF is exported. Any run that ends without an
        /// exception clears vGenerarEtiqueta and shows btnConformarFactura, even when the save
        /// dialog is cancelled.
        /// </summary>
        private void btnGenerarEtiqueta_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            // The template is found through StartupPath, so it does not depend on the current
            // working directory.
            string vPlantilla = Application.StartupPath + "\\Plantillas\\Plantilla_Etiqueta.xlsx";
            Microsoft.Office.Interop.Excel.Application appExcel = null;
            try
            {
                // The template is checked before Excel is started, so a missing file never leaves
                // an Excel process behind.
                if (!File.Exists(vPlantilla))
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show("La plantilla de la Etiqueta no fue encontrada. Debe reinstalar la aplicación para reponerla",
                                              "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                    return;
                }

                // appExcel is set right away, so the catch block can quit Excel if any later step
                // fails.
                appExcel = new Microsoft.Office.Interop.Excel.Application();
                Workbook book = appExcel.Workbooks.Open(vPlantilla);
                dynamic Hoja = book.Sheets[1];
                Hoja.Cells[13, 2] = txtNroGuiaEtiqueta.Text;
                dynamic rango = Hoja.Cells[13, 2];
                // ColorTranslator.ToOle turns the control's colour into the OLE colour integer
                // that Excel's Interior.Color expects, so the cell gets the same highlight as the
                // textbox.
                rango.Interior.Color = ColorTranslator.ToOle(txtNroGuiaEtiqueta.BackColor);
                Hoja.Cells[11, 6] = txtDestinoEtiqueta.Text;
                Hoja.Cells[16, 2] = txtNroHouseEtiqueta.Text;
                rango = Hoja.Cells[16, 2];
                rango.Interior.Color = ColorTranslator.ToOle(txtNroHouseEtiqueta.BackColor);
                Hoja.Cells[14, 6] = txtPesoEtiqueta.Text;
                Hoja.Cells[16, 5] = txtContenidoEtiqueta.Text;
                Hoja.Cells[19, 4] = txtDestinatarioEtiqueta.Text;
                rango = Hoja.Cells[19, 4];
                rango.Interior.Color = ColorTranslator.ToOle(txtDestinatarioEtiqueta.BackColor);
                Hoja.Cells[21, 4] = txtIdentidEtiqueta.Text;
                Hoja.Cells[23, 4] = txtDirDestEtiqueta.Text;
                Hoja.Cells[25, 4] = txtTelefDestEtiqueta.Text;
                Hoja.Cells[27, 4] = txtEmailDestEtiqueta.Text;
                Hoja.Cells[29, 4] = txtRemitenteEtiqueta.Text;
                Hoja.Cells[31, 4] = txtTelefRemitEtiqueta.Text;
                // When the box is unchecked, cell (9,5) keeps whatever the template already holds.
                if (chkDiferenciarCodigo.Checked)
                    Hoja.Cells[9, 5] = vConsignatario;

                // Pasting an image into Excel goes through the clipboard, so the user's current
                // clipboard content, if any, is kept here and put back once the paste is done.
                IDataObject vClipboard = Clipboard.GetDataObject();
                Clipboard.SetDataObject(imgCodigoQREtiqueta.Image);
                rango = Hoja.Cells[1, 5];
                // Worksheet.Paste puts the clipboard content at the selected cell, so the image's
                // top-left corner lands at row 1, column 5.
                rango.Select();
                Hoja.Paste();
                // GetDataObject returns null when the clipboard holds nothing. In that case the QR
                // image stays on the clipboard after the paste.
                if (vClipboard != null) Clipboard.SetDataObject(vClipboard);

                // The normal cursor comes back before the modal save dialog opens, so the user is
                // not shown a wait cursor while choosing a file.
                Cursor = Cursors.Default;
                // The dialog starts in the output folder taken from the settings (DIR_SALIDA).
                sFD.InitialDirectory = vDirDestino;
                sFD.Filter = "Documento PDF|*.pdf";
                sFD.FileName = "Etiqueta " + txtNroHouseEtiqueta.Text;
                if (sFD.ShowDialog() == DialogResult.OK)
                {
                    if (cboxCopiaExcel.Checked)
                    {
                        // The last three characters of the chosen name are cut off and "xls" is
                        // added, so "Etiqueta 123.pdf" becomes "Etiqueta 123.xls".
                        string vExcelFile = sFD.FileName.Substring(0, sFD.FileName.Length - 3) + "xls";
                        if (File.Exists(vExcelFile))
                            File.Delete(vExcelFile);

                        // The old copy was deleted just above and alerts are off, so SaveAs runs
                        // without stopping at a prompt.
                        appExcel.DisplayAlerts = false;
                        book.SaveAs(vExcelFile, XlFileFormat.xlExcel8,
                                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                        XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing,
                                        Type.Missing, Type.Missing);

                    }
                    // Here the .xls copy is saved before the export. The manifest handler does the
                    // two steps in the opposite order.
                    book.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, sFD.FileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    vEtiquetaGenerada = true;
                    // Closing with false throws away the cell writes, so the template on disk
                    // stays blank for the next run.
                    book.Close(false, Type.Missing, Type.Missing);
                    // Process.Start with a file path opens the PDF in the viewer associated with
                    // .pdf files.
                    System.Diagnostics.Process.Start(sFD.FileName);
                }
                else
                    book.Close(false, Type.Missing, Type.Missing);
                appExcel.Application.Quit();
                appExcel.Quit();
                // Runs on both the OK and the cancel path, so cancelling the dialog also counts as
                // having generated the label.
                vGenerarEtiqueta = false;
                btnConformarFactura.Visible = true;
            }
            catch (Exception x)
            {
                Cursor = Cursors.Default;
                // appExcel stays null if the failure came before Excel started, such as a failed
                // COM creation. Without alerts Excel quits without asking to save the filled
                // template.
                if (appExcel != null)
                {
                    appExcel.DisplayAlerts = false;
                    appExcel.Application.Quit();
                    appExcel.Quit();
                }
                MessageBox.Show(x.Message, "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
            }
        }

        private void btnSalvarManifiesto_Click(object sender, EventArgs e)
        {
           SalvarManifiestoXML();
        }

        /// <summary>
        /// Overwrites Config.xml with a CONFIG element that holds the four settings as child
        /// elements. CargarConfigXML finds the values by these exact element names, so the two
        /// methods must change together.
        /// </summary>
        private void SalvarConfigXML()
        {
            try
            {
                XmlWriter vXMLWriter = XmlWriter.Create(Application.StartupPath + "\\Config.xml", null);

                vXMLWriter.WriteStartDocument();
                vXMLWriter.WriteComment("Documento XML generado por C#.");
                vXMLWriter.WriteStartElement("CONFIG");
                vXMLWriter.WriteElementString("AGENTE_TRANSITARIO", vAgenteTransitario);
                vXMLWriter.WriteElementString("PAIS", vPais);
                vXMLWriter.WriteElementString("CONSIGNATARIO", vConsignatario);
                vXMLWriter.WriteElementString("DIR_SALIDA", vDirDestino);

                vXMLWriter.WriteEndElement();
                vXMLWriter.WriteEndDocument();
                vXMLWriter.Flush();
                vXMLWriter.Close();
            }
            catch (Exception x)
            {
                // The error is only shown and not rethrown, so ActualizarConfig keeps looping
                // after a failed save.
                MessageBox.Show("Error al salvar la configuración. Código: " + x.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Shows the settings dialog until all four settings are non-empty or the user declines.
        /// With MostrarConfig true, the first pass opens the dialog even when nothing is missing.
        /// Example: with vDirDestino empty, pass one opens the dialog without asking. If the folder
        /// is still empty afterwards, pass two asks first, and a No answer ends the loop with the
        /// field still empty.
        /// </summary>
        private void ActualizarConfig(bool MostrarConfig)
        {
            bool vValidarDatos = false;

            while (MostrarConfig || vAgenteTransitario == "" ||
                                   vPais == "" ||
                                   vConsignatario == "" ||
                                   vDirDestino == "")
            {
                // Clearing the flag means only missing values can keep the loop going after the
                // first pass.
                MostrarConfig = false;

                // vValidarDatos is false only on the first pass, so the "missing data" question is
                // never asked before the first time the dialog is shown.
                if (vValidarDatos)
                {
                    DialogResult Respuesta = MessageBox.Show("Faltan datos de configuración. Desea introducirlos ahora?", "Configuración",
                                                             MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (Respuesta == DialogResult.No)
                        break;
                }
                else
                    vValidarDatos = true;

                // The main form is disabled for as long as the modal dialog is open and enabled
                // again right after it closes.
                Enabled = false;
                Forma_Config FormaConfigurar = new Forma_Config();
                FormaConfigurar.ShowDialog();
                Enabled = true;
                // The settings are written to disk only when the dialog closes with OK. A
                // cancelled dialog saves nothing.
                if (FormaConfigurar.DialogResult == DialogResult.OK)
                {
                    SalvarConfigXML();
                }
            }
            // Runs whether the loop ended normally or through No, so empty values are copied into
            // the controls as they are.
            labAgenteTransitario.Text = txtAgenteTransitario.Text = vAgenteTransitario;
            txtPaisManifiesto.Text = vPais;
            txtConsignatario.Text = vConsignatario;
        }

        private void lnkConfig_OpenLink(object sender, DevExpress.XtraEditors.Controls.OpenLinkEventArgs e)
        {
            // The current link is handed to ActivateLastLink first, then lastLink is set to the
            // settings link before the dialog opens.
            ActivateLastLink();
            lastLink = "CONFIG";
            // Passing true opens the dialog even when all settings are already filled in.
            ActualizarConfig(true);
        }


        /// <summary>
        /// Tag holds the text from the last validation. A null Tag, as on the first validation,
        /// counts as a change. A change marks the label for regeneration and hides both confirm
        /// buttons.
        /// </summary>
        private void txtNroGuia_Validated(object sender, EventArgs e)
        {
            if (txtNroGuia.Tag == null || txtNroGuia.Text != txtNroGuia.Tag.ToString())
            {
                txtNroGuia.Tag = txtNroGuia.Text;
                vGenerarEtiqueta = true;
                btnConformarEtiqueta.Visible = false;
                btnModificarFactura.Visible = false;
            }
        }

        private void txtNroHouse_Validated(object sender, EventArgs e)
        {
            if (txtNroHouse.Tag == null || txtNroHouse.Text != txtNroHouse.Tag.ToString())
            {
                txtNroHouse.Tag = txtNroHouse.Text;
                vGenerarEtiqueta = true;
                btnConformarEtiqueta.Visible = false;
                btnModificarFactura.Visible = false;
            }
        }

        private void txtIdentid_Validated(object sender, EventArgs e)
        {
            if (txtIdentid.Tag == null || txtIdentid.Text != txtIdentid.Tag.ToString())
            {
                txtIdentid.Tag = txtIdentid.Text;
                vGenerarEtiqueta = true;
                btnConformarEtiqueta.Visible = false;
                btnModificarFactura.Visible = false;
            }
        }

        /// <summary>
        /// The comparison uses Text, so a numeric change that produces the same displayed text is
        /// not counted as a change.
        /// </summary>
        private void numCantBultos_Validated(object sender, EventArgs e)
        {
            if (numCantBultos.Tag == null || numCantBultos.Text != numCantBultos.Tag.ToString())
            {
                numCantBultos.Tag = numCantBultos.Text;
                vGenerarEtiqueta = true;
                btnConformarEtiqueta.Visible = false;
                btnModificarFactura.Visible = false;
            }
        }

        /// <summary>
        /// Weight is the one field here that sets both flags, because it affects the label and the
        /// invoice.
        /// </summary>
        private void numPeso_Validated(object sender, EventArgs e)
        {
            if (numPeso.Tag == null || numPeso.Text != numPeso.Tag.ToString())
            {
                numPeso.Tag = numPeso.Text;
                vGenerarEtiqueta = true;
                vGenerarFactura = true;
                btnConformarEtiqueta.Visible = false;
                btnModificarFactura.Visible = false;
            }
        }

        /// <summary>
        /// The content, nature, amount and dimension handlers set only vGenerarFactura, yet they
        /// still hide the label confirm button as well.
        /// </summary>
        private void txtContenido_Validated(object sender, EventArgs e)
        {
            if (txtContenido.Tag == null || txtContenido.Text != txtContenido.Tag.ToString())
            {
                txtContenido.Tag = txtContenido.Text;
                vGenerarFactura = true;
                btnConformarEtiqueta.Visible = false;
                btnModificarFactura.Visible = false;
            }
        }

        private void txtNaturaleza_Validated(object sender, EventArgs e)
        {
            if (txtNaturaleza.Tag == null || txtNaturaleza.Text != txtNaturaleza.Tag.ToString())
            {
                txtNaturaleza.Tag = txtNaturaleza.Text;
                vGenerarFactura = true;
                btnConformarEtiqueta.Visible = false;
                btnModificarFactura.Visible = false;
            }
        }

        private void numImporte_Validated(object sender, EventArgs e)
        {
            if (numImporte.Tag == null || numImporte.Text != numImporte.Tag.ToString())
            {
                numImporte.Tag = numImporte.Text;
                vGenerarFactura = true;
                btnConformarEtiqueta.Visible = false;
                btnModificarFactura.Visible = false;
            }
        }

        private void txtMedidaLargo_Validated(object sender, EventArgs e)
        {
            if (txtMedidaLargo.Tag == null || txtMedidaLargo.Text != txtMedidaLargo.Tag.ToString())
            {
                txtMedidaLargo.Tag = txtMedidaLargo.Text;
                vGenerarFactura = true;
                btnConformarEtiqueta.Visible = false;
                btnModificarFactura.Visible = false;
            }
        }

        private void txtMedidaAncho_Validated(object sender, EventArgs e)
        {
            if (txtMedidaAncho.Tag == null || txtMedidaAncho.Text != txtMedidaAncho.Tag.ToString())
            {
                txtMedidaAncho.Tag = txtMedidaAncho.Text;
                vGenerarFactura = true;
                btnConformarEtiqueta.Visible = false;
                btnModificarFactura.Visible = false;
            }
        }

        private void txtMedidaAlto_Validated(object sender, EventArgs e)
        {
            if (txtMedidaAlto.Tag == null || txtMedidaAlto.Text != txtMedidaAlto.Tag.ToString())
            {
                txtMedidaAlto.Tag = txtMedidaAlto.Text;
                vGenerarFactura = true;
                btnConformarEtiqueta.Visible = false;
                btnModificarFactura.Visible = false;
            }
        }

        private void btnContinuarIntroDatos_Click(object sender, EventArgs e)
        {
            IntroduccionDatos();
        }
        /// <summary>
        /// The question is only about saving. Neither answer cancels the close, because e.Cancel is
        /// never set.
        /// </summary>
        private void Paqueteria_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (vManifiestoModificado)
            {
                DialogResult respuesta = MessageBox.Show("El Manifiesto fue modificado. Desea salvarlo?", "Confirmación", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (respuesta == DialogResult.Yes)
                {
                    SalvarManifiestoXML();
                }

            }
        }

        /// <summary>
        /// Reads Config.xml in one forward pass. Each element's name is remembered, and the text
        /// that follows it goes into the matching setting. Unknown elements are ignored, and an
        /// element with no text leaves its field as it was. Any read error, including a missing
        /// file, is swallowed, and the fields keep their earlier values.
        /// </summary>
        private void CargarConfigXML()
        {
            string vBuscando = string.Empty;
            XmlReader oReader = null;

            try
            {
                oReader = XmlReader.Create(Application.StartupPath + "\\Config.xml");

                // MoveToContent skips the XML declaration and the comment, so the loop starts on
                // the CONFIG element.
                oReader.MoveToContent();
                do
                {
                    // vBuscando always holds the most recent element name, so a Text node is
                    // matched to the element that directly contains it.
                    if (oReader.NodeType == XmlNodeType.Element)
                        vBuscando = oReader.Name;

                    if (oReader.NodeType == XmlNodeType.Text)
                    {
                        switch (vBuscando)
                        {
                            case "AGENTE_TRANSITARIO":
                                vAgenteTransitario = oReader.Value;
                                break;
                            case "PAIS":
                                vPais = oReader.Value;
                                break;
                            case "CONSIGNATARIO":
                                vConsignatario = oReader.Value;
                                break;
                            case "DIR_SALIDA":
                                vDirDestino = oReader.Value;
                                break;
                        }
                    }

                } while (oReader.Read());

                oReader.Dispose();
                oReader.Close();
            }
            catch
            {
                if (oReader != null) oReader.Close();
            }
            // The defaults are applied after both a successful and a failed read. DIR_SALIDA has
            // no default, so an empty folder makes ActualizarConfig open the dialog.
            if (vAgenteTransitario == "") vAgenteTransitario = "TALTATOR MASTER C.A.";
            if (vPais == "") vPais = "VENEZUELA";
            if (vConsignatario == "") vConsignatario = "GARRAVIK";
        }

        private void Paqueteria_Shown(object sender, EventArgs e)
        {
            ContenedorDePaneles.Visible = true;
            MarcoNavegacion.SelectedPage = navPageAcercaDe;
            MarcoNavegacion.Visible = true;
            MarcoNavegacion.Enabled = true;

            Refresh();
            // The settings are loaded before ActualizarConfig checks them, and both run before the
            // manifest is loaded.
            CargarConfigXML();
            ActualizarConfig(false);

            MarcoNavegacion.SelectedPage = navPageAcercaDe;
            Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            Text = string.Format("Paquetería Garravik v{0}", Text.Substring(0, Text.LastIndexOf(".")));
            // Both fields point to the QR image set in the designer, so they hold one shared
            // starting image.
            Default_QR = Current_QR = imgCodigoQR.Image;
            // The QR grid starts with one row numbered 1 and the other four cells empty.
            dgDatosHousesQR.Rows.Add(1, null, null, null, null);
            cmbHouseCobrado.SelectedIndex = 1;
            CargarManifiestoXML();
            lnkIntroDatos.ForeColor = color_texto_normal;
        }

        /// <summary>
        /// Builds the manifest PDF from the header fields and the dgManifiesto grid. Total de Sacas
        /// must be filled in. On a successful save, the navigation links are disabled and the
        /// working manifest file is removed.
        /// </summary>
        private void btnGenerarManifiesto_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            string vPlantilla = Application.StartupPath + "\\Plantillas\\Plantilla_Manifiesto.xlsx";
            Microsoft.Office.Interop.Excel.Application appExcel = null;
            try
            {
                if (!File.Exists(vPlantilla))
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show("La plantilla del Manifiesto no fue encontrada. Debe reinstalar la aplicación para reponerla",
                                              "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                    return;
                }

                // This check runs before Excel starts, so a missing total returns without creating
                // an Excel process.
                if (txtTotalSacas.Text == "")
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show("Total de Sacas es obligatorio.",
                                              "Validación", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    txtTotalSacas.Focus();
                    return;
                }

                appExcel = new Microsoft.Office.Interop.Excel.Application();
                Workbook book = appExcel.Workbooks.Open(vPlantilla);
                dynamic Hoja = book.Sheets[1];
                Hoja.Cells[1, 2] = txtAgenteTransitario.Text;
                Hoja.Cells[2, 2] = txtPaisManifiesto.Text;
                Hoja.Cells[3, 2] = txtConsignatario.Text;
                Hoja.Cells[4, 2] = txtCantHouseManifiesto.Text;
                Hoja.Cells[5, 2] = txtNroGuiaManifiesto.Text;
                Hoja.Cells[1, 5] = FechaManifiesto.Text;
                Hoja.Cells[4, 5] = txtBultosManifiesto.Text;
                Hoja.Cells[5, 5] = txtTotalPersonasManifiesto.Text;
                // Grid row i goes to sheet row i + 7, with its twelve cells in columns 1 to 12.
                // Grid row 0 fills sheet row 7, and grid row 2 fills sheet row 9.
                for (int i = 0; i < dgManifiesto.RowCount; i++)
                {
                    Hoja.Cells[i + 7, 1] = dgManifiesto.Rows[i].Cells[0].Value;
                    Hoja.Cells[i + 7, 2] = dgManifiesto.Rows[i].Cells[1].Value;
                    Hoja.Cells[i + 7, 3] = dgManifiesto.Rows[i].Cells[2].Value;
                    Hoja.Cells[i + 7, 4] = dgManifiesto.Rows[i].Cells[3].Value;
                    Hoja.Cells[i + 7, 5] = dgManifiesto.Rows[i].Cells[4].Value;
                    Hoja.Cells[i + 7, 6] = dgManifiesto.Rows[i].Cells[5].Value;
                    Hoja.Cells[i + 7, 7] = dgManifiesto.Rows[i].Cells[6].Value;
                    Hoja.Cells[i + 7, 8] = dgManifiesto.Rows[i].Cells[7].Value;
                    Hoja.Cells[i + 7, 9] = dgManifiesto.Rows[i].Cells[8].Value;
                    Hoja.Cells[i + 7, 10] = dgManifiesto.Rows[i].Cells[9].Value;
                    Hoja.Cells[i + 7, 11] = dgManifiesto.Rows[i].Cells[10].Value;
                    Hoja.Cells[i + 7, 12] = dgManifiesto.Rows[i].Cells[11].Value;
                }
                Cursor = Cursors.Default;
                sFD.InitialDirectory = vDirDestino;
                sFD.Filter = "Documento PDF|*.pdf";
                // Slashes in the date text become dashes because "/" cannot appear in a file name.
                // "1/2/3" gives "Manifiesto 1-2-3".
                sFD.FileName = "Manifiesto " + FechaManifiesto.Text.Replace('/', '-');
                DialogResult vRespuesta = sFD.ShowDialog();
                if (vRespuesta == DialogResult.OK)
                {
                    // Here the PDF is exported before the optional .xls copy is saved.
                    book.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, sFD.FileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    if (cboxCopiaManifiesto.Checked)
                    {
                        // Cuts the last three characters of the chosen name and adds "xls", so
                        // "Manifiesto 1-2-3.pdf" becomes "Manifiesto 1-2-3.xls".
                        string vExcelFile = sFD.FileName.Substring(0, sFD.FileName.Length - 3) + "xls";
                        if (File.Exists(vExcelFile))
                            File.Delete(vExcelFile);

                        appExcel.DisplayAlerts = false;
                        book.SaveAs(vExcelFile, XlFileFormat.xlExcel8,
                                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                        XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing,
                                        Type.Missing, Type.Missing);
                    }
                    book.Close(false, Type.Missing, Type.Missing);
                    System.Diagnostics.Process.Start(sFD.FileName);
                }
                else
                    book.Close(false, Type.Missing, Type.Missing);
                appExcel.Application.Quit();
                appExcel.Quit();

                // After a manifest run the navigation links are greyed out and the saved working
                // manifest is deleted, so the next session starts empty. A cancelled save dialog
                // leaves them as they are.
                if (vRespuesta != DialogResult.OK) return;
                MarcoNavegacion.SelectedPage = navPageAcercaDe;
                DeshabilitarEnlace(lnkEtiqueta, Color.Transparent, Color.Gray);
                DeshabilitarEnlace(lnkFactura, Color.Transparent, Color.Gray);
                DeshabilitarEnlace(lnkManifiesto, Color.Transparent, Color.Gray);
                File.Delete("Manifiesto.xml");
            }
            catch (Exception x)
            {
                Cursor = Cursors.Default;
                // Without alerts Excel quits without asking to save the filled template.
                if (appExcel != null)
                {
                    appExcel.DisplayAlerts = false;
                    appExcel.Application.Quit();
                }
                MessageBox.Show(x.Message, "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Single-house mode copies the house number, package count and weight into the QR fields,
        /// limits the house count to one, locks those controls and rebuilds the QR grid.
        /// </summary>
        private void cboxEtiquetaHouseUnico_CheckedChanged(object sender, EventArgs e)
        {
            if (cboxEtiquetaHouseUnico.Checked)
            {
                // Value is set to 1 before Maximum drops to 1, so the value is never above the
                // allowed range.
                numCantHouses.Value = 1;
                numCantHouses.Maximum = 1;
                txtNroHouseQR.Text = txtNroHouse.Text;
                numCantBultosQR.Value = numCantBultos.Value;
                numPesoQR.Value = numPeso.Value;

                numCantHouses.Enabled = false;
                txtNroHouseQR.Enabled = false;
                numCantBultosQR.Enabled = false;
                numPesoQR.Enabled = false;
                // PerformClick runs the grid-refresh button's Click handler, so the QR grid is
                // rebuilt from the values just copied.
                btnActualizaGridQR.PerformClick();
            }
            else
            {
                // Unchecking restores the 30-house limit and unlocks the fields but keeps the
                // values that were copied in.
                numCantHouses.Maximum = 30;
                numCantHouses.Enabled = true;
                txtNroHouseQR.Enabled = true;
                numCantBultosQR.Enabled = true;
                numPesoQR.Enabled = true;
            }
        }
    }
}
