using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using App = Paqueteria.Paqueteria;

namespace PaqueteriaTests
{
    public class JobTests
    {
        [Fact]
        public void StartOffersTheDefaultsAndLeavesTheWindowUsableWithoutAFolder()
        {
            File.Delete(Ui.ConfigFile);
            using (Ui ui = new Ui())
            {
                string[] shown = null;
                ui.Start(new Action<Form>(dialog =>
                {
                    shown = new[] { "txtAgenteTransitario", "txtPais", "txtConsignatario", "txtDirDestino" }
                        .Select(n => Ui.Get<TextBox>(dialog, n).Text).ToArray();
                    Ui.Config(null, null)(dialog);
                }), "No");
                Assert.Equal(new[] { "TALTATOR MASTER C.A.", "VENEZUELA", "GARRAVIK", "" }, shown);
                Assert.Equal(new[] { "Configuración", "Faltan datos de configuración. Desea introducirlos ahora?" }, ui.Messages);
                Assert.EndsWith(" v1.0.0", ui.Form.Text);
                Assert.True(File.Exists(Ui.ConfigFile));
                Assert.Equal("VENEZUELA", ui.Box("txtPaisManifiesto").Text);
                ui.Click("lnkIntroDatos");
            }
        }

        [Fact]
        public void ConfigurationIsSavedAndReadBackAtTheNextStart()
        {
            using (Ui ui = Ui.Fresh())
            {
                ui.Expect(Ui.Config("AGENTE UNO", null));
                ui.Click("lnkConfig");
                ui.Restart();
                Assert.Equal(new[] { "Configuración" }, ui.Messages);
                Assert.Equal("AGENTE UNO", ui.Box("txtAgenteTransitario").Text);
                Assert.Equal("AGENTE UNO", ui.C<Label>("labAgenteTransitario").Text);
                Assert.Equal(ui.Dir, App.vDirDestino);
            }
        }

        [Fact]
        public void ValidationNamesTheFirstMissingGroupThenOffersTheLabel()
        {
            using (Ui ui = Ui.Fresh())
            {
                ui.Click("lnkIntroDatos");
                ui.Expect("OK", "OK", "OK", "OK");
                ui.Click("btnValidarDatosEntrada");
                ui.Type("txtNroGuia", "1234567");
                ui.Type("txtNroHouse", "H1");
                ui.Click("btnValidarDatosEntrada");
                ui.Type("txtDestinatario", "Juan");
                ui.Type("txtIdentid", "85010112345");
                ui.Type("txtDirDestinatario", "Calle 1");
                ui.Click("btnValidarDatosEntrada");
                ui.Entry();
                Assert.True(ui.C<Control>("btnConformarEtiqueta").Visible);
                ui.Box("txtRemitente").Text = "";
                ui.Click("btnValidarDatosEntrada");
                Assert.Equal(new[] { "Faltan el Nro. Guía o el Nro House", "Faltan datos del Destinatario",
                                     "Faltan datos del Envío", "Faltan datos del Remitente" }, ui.Messages);
                Assert.Equal("40 X 30 X 20", ui.Box("txtMedidaBulto").Text);
            }
        }

        [Fact]
        public void LabelDrawsTheHousesAsAQrCodeAndExportsThem()
        {
            using (Ui ui = Ui.Fresh())
            {
                ui.Houses(2);
                ui.House("H2", 3, 4);
                string text = ui.C<Label>("labTextoQR").Text;
                Assert.Equal("123-4567890/85010112345/2/H1/2/2.50/H2/3/4", text);
                ui.Click("btnGenerarQR");
                Assert.Equal(text, new ZXing.BarcodeReader().Decode((Bitmap)ui.C<PictureBox>("imgCodigoQR").Image).Text);
                ui.Click("btnMostrarEtiqueta");
                ui.C<CheckBox>("cboxCopiaExcel").Checked = true;
                string pdf = ui.Export("btnGenerarEtiqueta", "Etiqueta H1.pdf");
                Assert.Contains("13 | | 123 4567 890 [Blue]", pdf);
                Assert.Contains("16 | | H1 [Blue] | | | Ropa", pdf);
                Assert.Contains("19 | | | | Juan Perez [Blue]", pdf);
                Assert.Contains("1 | | | | | [imagen]", pdf);
                Assert.True(File.Exists(Path.Combine(ui.Dir, "Etiqueta H1.xls")));
                Assert.True(ui.C<Control>("btnConformarFactura").Visible);
                Assert.Empty(ui.Messages);
            }
        }

        [Fact]
        public void InvoiceShowsTheHouseAndExportsIt()
        {
            using (Ui ui = Ui.Fresh())
            {
                ui.Entry();
                ui.Label();
                ui.Click("btnConformarFactura");
                ui.Click("lnkAcercaDe");
                ui.Click("lnkFactura");
                Assert.Equal("Maria Lopez", ui.Box("txtClienteFactura").Text);
                Assert.Equal("50", ui.Box("txtImporteTotalFactura").Text);
                ui.C<CheckBox>("cboxCopiaFactura").Checked = true;
                string pdf = ui.Export("btnGenerarFacturaPDF", "Factura H1.pdf");
                Assert.Contains("11 | | Maria Lopez | | | | | " + DateTime.Today.ToString("dd/MM/yyyy"), pdf);
                Assert.Contains("22 | | Ropa | 2.5 | 40 X 30 X 20 | UNO | 2 | 25 | 50", pdf);
                Assert.Contains("24 | | Textil", pdf);
                Assert.True(File.Exists(Path.Combine(ui.Dir, "Factura H1.xls")));
                Assert.True(ui.C<Control>("btnConformarManifiesto").Visible);
                Assert.Empty(ui.Messages);
            }
        }

        [Fact]
        public void ManifestTotalsTheHousesKeepsThemAcrossAStartAndExportsThem()
        {
            using (Ui ui = Ui.Fresh())
            {
                ui.Houses(2);
                ui.House("H2", 3, 4);
                ui.Row(1);
                ui.Box("txtTelefDestinatario").Text = "";
                ui.C<ComboBox>("cmbDestinoFinal").SelectedIndex = -1;
                ui.House("H2", 3, 5);
                ui.C<NumericUpDown>("numCantHouses").Value = 3;
                ui.Row(2);
                ui.House("H3", 1, 1);
                ui.C<NumericUpDown>("numCantHouses").Value = 2;
                ui.Click("btnLimpiarDatosQR");
                DataGridView grid = ui.C<DataGridView>("dgManifiesto");
                Assert.Equal(2, grid.RowCount);
                Assert.Equal(new[] { "7.5", "5", "2", "1" }, new[] { "txtPesoManifiesto", "txtBultosManifiesto",
                    "txtCantHouseManifiesto", "txtTotalPersonasManifiesto" }.Select(n => ui.Box(n).Text));
                ui.Click("lnkDescargaApp");
                ui.Click("lnkManifiesto");
                ui.Expect("Yes", "OK");
                ui.Form.Close();
                Assert.Equal("El Manifiesto fue modificado. Desea salvarlo?", ui.Messages[0]);
                ui.Restart();
                grid = ui.C<DataGridView>("dgManifiesto");
                Assert.Equal("H2", grid.Rows[1].Cells[0].Value);
                Assert.Equal("5", grid.Rows[1].Cells[2].Value);
                Assert.Equal(new object[] { "", "" }, new[] { grid.Rows[1].Cells[8].Value, grid.Rows[1].Cells[11].Value });
                Assert.False(ui.Box("txtNroGuia").Enabled);
                Assert.Equal("1", ui.Box("txtTotalPersonasManifiesto").Text);
                ui.Click("lnkDescargaApp");
                ui.Click("lnkManifiesto");
                ui.Expect("OK");
                ui.Click("btnGenerarManifiesto");
                Assert.Equal("Total de Sacas es obligatorio.", ui.Messages.Last());
                ui.Type("txtTotalSacas", "2");
                ui.Expect("Cancel");
                ui.Click("btnGenerarManifiesto");
                Assert.True(File.Exists(Path.Combine(ui.Dir, "Manifiesto.xml")));
                string pdf = ui.Export("btnGenerarManifiesto", "Manifiesto " + DateTime.Today.ToString("dd-MM-yyyy") + ".pdf");
                Assert.Contains("5 | | 123-4567890 | | | 1", pdf);
                Assert.Contains("7 | H1 | Textil | 2.50 | 2 | Maria Lopez | P100 | Juan Perez", pdf);
                Assert.Contains("8 | H2 | Textil | 5 | 3 |", pdf);
                Assert.False(File.Exists(Path.Combine(ui.Dir, "Manifiesto.xml")));
            }
        }

        [Fact]
        public void NextHouseClearsTheShipmentAndKeepsTheClientOnYes()
        {
            using (Ui ui = Ui.Fresh())
            {
                ui.Entry();
                ui.Label();
                ui.Click("btnConformarFactura");
                ui.Click("lnkDescargaApp");
                ui.Click("lnkManifiesto");
                ui.Expect("Yes");
                ui.Click("btnContinuarIntroDatos");
                Assert.Equal(new[] { "Desea continuar operando con el mismo cliente?" }, ui.Messages);
                Assert.Equal("", ui.Box("txtNroHouse").Text + ui.Box("txtDestinatario").Text);
                Assert.Equal("Maria Lopez", ui.Box("txtRemitente").Text);
                Assert.False(ui.C<GroupBox>("grpDatosRemitente").Enabled);
                Assert.True(ui.Box("txtNroGuia").ReadOnly);
                ui.Entry(house: "H2");
                ui.Label("H2");
                ui.Click("btnConformarFactura");
                Assert.Equal("100", ui.Box("txtImporteTotalFactura").Text);
                Assert.Equal(2, ui.C<DataGridView>("dgDatosFactura").RowCount);
                Assert.Equal(2, ui.C<DataGridView>("dgManifiesto").RowCount);
                ui.Click("lnkDescargaApp");
                ui.Click("lnkManifiesto");
                ui.Expect("Yes");
                ui.Click("btnContinuarIntroDatos");
                ui.Entry(house: "H3");
                ui.Label("H3");
                ui.Click("btnConformarFactura");
                string pdf = ui.Export("btnGenerarFacturaPDF", "Factura H3.pdf");
                Assert.Contains("24 | | Ropa | 2.5", pdf);
                Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(pdf, @"\| Textil").Count);
            }
        }

        [Fact]
        public void NavigationMarksTheCurrentPageAndGreysTheLaterOnes()
        {
            using (Ui ui = Ui.Fresh())
            {
                var marco = ui.C<DevExpress.XtraBars.Navigation.NavigationFrame>("MarcoNavegacion");
                Assert.Same(ui.C<object>("navPageAcercaDe"), marco.SelectedPage);
                ui.Click("lnkIntroDatos");
                var intro = ui.C<DevExpress.XtraEditors.HyperLinkEdit>("lnkIntroDatos");
                var etiqueta = ui.C<DevExpress.XtraEditors.HyperLinkEdit>("lnkEtiqueta");
                Assert.Same(ui.C<object>("navPageIntroDatos"), marco.SelectedPage);
                Assert.False(intro.Enabled);
                Assert.Equal(Color.White, intro.Properties.AppearanceDisabled.BackColor);
                Assert.False(etiqueta.Enabled);
                Assert.Equal(Color.Gray, etiqueta.Properties.AppearanceDisabled.ForeColor);
                ui.Click("lnkDescargaApp");
                Assert.True(etiqueta.Enabled && ui.C<Control>("lnkFactura").Enabled && ui.C<Control>("lnkManifiesto").Enabled);
                ui.Click("lnkFactura");
                Assert.Same(ui.C<object>("navPageFactura"), marco.SelectedPage);
                Assert.True(intro.Enabled);
                Assert.Equal(Color.LightGray, intro.ForeColor);
                ui.Click("lnkAcercaDe");
                Assert.Same(ui.C<object>("navPageAcercaDe"), marco.SelectedPage);
            }
        }
    }
}
