using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using App = Paqueteria.Paqueteria;

namespace PaqueteriaTests
{
    public class RuleTests
    {
        [Theory]
        [InlineData("85010112345", true)]
        [InlineData("85010112346", false)]
        [InlineData("8501011234", false)]
        [InlineData("85O10112345", false)]
        public void IdentityNumberTurnsRedWhenItsCheckDigitFails(string number, bool valid)
        {
            using (Ui ui = new Ui())
            {
                ui.Form = new App();
                ui.Box("txtIdentid").Text = number;
                Assert.Equal(valid ? Color.Black : Color.Red, ui.Box("txtIdentid").ForeColor);
            }
        }

        [Fact]
        public void GuideNumberIsTypedAsThreeDigitsADashAndTheRest()
        {
            using (Ui ui = new Ui())
            {
                ui.Form = new App();
                TextBox guide = ui.Box("txtNroGuia");
                ui.Type("txtNroGuia", "12a34");
                Assert.Equal("123-4", guide.Text);
                guide.SelectionStart = 4;
                ui.Type("txtNroGuia", "\b");
                Assert.Equal("123-4", guide.Text);
                guide.SelectionStart = 5;
                ui.Type("txtNroGuia", "\b");
                Assert.Equal("123", guide.Text);
                ui.Type("txtNroGuia", "4567");
                guide.SelectionStart = 2;
                ui.Type("txtNroGuia", "\b");
                Assert.Equal("134-567", guide.Text);
            }
        }

        [Fact]
        public void AGuideNumberShorterThanEightCharactersIsPaddedOnTheLabel()
        {
            using (Ui ui = Ui.Fresh())
            {
                ui.Entry(guide: "123456");
                ui.Click("btnConformarEtiqueta");
                ui.Click("btnActualizaGridQR");
                ui.Click("btnGenerarQR");
                ui.Click("btnMostrarEtiqueta");
                Assert.Equal("123 456  ", ui.Box("txtNroGuiaEtiqueta").Text);
            }
        }

        [Fact]
        public void AHouseNumberAlreadyInTheGridIsRefused()
        {
            using (Ui ui = Ui.Fresh())
            {
                ui.Houses(3);
                ui.Expect("OK", "OK");
                ui.House("H1", 1, 1);
                ui.House("H2", 1, 1);
                ui.Row(2);
                ui.House("H2", 1, 1);
                Assert.Equal(new[] { "Nro. de House duplicado", "Nro. de House duplicado" }, ui.Messages);
                Assert.Equal(2, ui.C<DataGridView>("dgManifiesto").RowCount);
            }
        }

        [Fact]
        public void RaisingTheHouseCountBeforeHouseOneIsSavedKeepsTheHouseBox()
        {
            using (Ui ui = Ui.Fresh())
            {
                ui.Entry();
                ui.Click("btnConformarEtiqueta");
                ui.C<NumericUpDown>("numCantHouses").Value = 2;
                Assert.Equal("H1", ui.Box("txtNroHouseQR").Text);
                ui.Click("btnActualizaGridQR");
                ui.House("H2", 3, 4);
                Assert.Equal("123-4567890/85010112345/2/H1/2/2.50/H2/3/4", ui.C<Label>("labTextoQR").Text);
                Assert.Equal(2, ui.C<DataGridView>("dgManifiesto").RowCount);
            }
        }

        [Theory]
        [InlineData("Yes", 1)]
        [InlineData("No", 0)]
        public void AManifestFromAnotherDayIsLoadedOnlyOnYes(string answer, int rows)
        {
            using (Ui ui = Ui.Fresh())
            {
                File.WriteAllText(Path.Combine(ui.Dir, "Manifiesto.xml"),
                    "<MANIFIESTO><ENCABEZAMIENTO><FECHA>01/02/2020</FECHA><NRO_GUIA>123-4567</NRO_GUIA><PESO_TOTAL>3</PESO_TOTAL>" +
                    "<TOTAL_BULTOS>1</TOTAL_BULTOS></ENCABEZAMIENTO><HOUSE><NRO_HOUSE>H9</NRO_HOUSE><NATURALEZA>T</NATURALEZA>" +
                    "<PESO>3</PESO><BULTOS>1</BULTOS><REMITENTE>R</REMITENTE><PASAPORTE>P</PASAPORTE><DESTINATARIO>D</DESTINATARIO>" +
                    "<CARNET_IDENTIDAD>1</CARNET_IDENTIDAD><TELEFONO>2</TELEFONO><DIRECCION>C</DIRECCION>" +
                    "<IDENTIFICACION>NO</IDENTIFICACION><UNIDAD_DESTINO>HAV</UNIDAD_DESTINO></HOUSE></MANIFIESTO>");
                ui.Restart(answer);
                Assert.Equal(new[] { "El Manifiesto es de fecha 01/02/2020. Desea cargarlo?" }, ui.Messages);
                Assert.Equal(rows, ui.C<DataGridView>("dgManifiesto").RowCount);
                Assert.Equal(rows == 1, File.Exists(Path.Combine(ui.Dir, "Manifiesto.xml")));
            }
        }
    }
}
