/*
 * Runs the main window, where an operator enters a shipment's sender, recipient and package data
 * and then builds a label with QR data, an invoice and a manifest from it. The hyperlinks work as
 * navigation. Each page method first calls ActivateLastLink to give back the link named in
 * lastLink. It then disables its own link in a white-on-black look, greys out the links that can't
 * be reached from there, copies entry fields into its page and selects the page in
 * MarcoNavegacion. The steps share state through lastLink and the v* flags. IntroduccionDatos
 * clears the current house once a label has been made and asks whether the same sender carries on,
 * which decides whether the invoice grid keeps its rows. btnConformarEtiqueta_Click validates the
 * entry page before it shows the buttons that lead on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zen.Barcode;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Navigation;

namespace Paqueteria
{
    public partial class Paqueteria : Form
    {
        public System.Drawing.Image Default_QR; //Imagen default del código QR
        public System.Drawing.Image Current_QR; //Imagen actual de código QR
        /// <summary>
        /// Dialog object created with the form.
        /// </summary>
        SaveFileDialog sFD = new SaveFileDialog();

        /// <summary>
        /// Name of the page whose link is shown disabled as current; each page method sets it right
        /// after calling ActivateLastLink. It starts empty, so the first ActivateLastLink matches
        /// no case and changes nothing.
        /// </summary>
        string lastLink = "";

        /// <summary>
        /// Public path string, initially empty.
        /// </summary>
        public string vPATH = "";
        // The four settings of Config.xml, edited by Forma_Config.
        public static string vAgenteTransitario = "";
        /// <summary>
        /// Static, so one copy is shared by every instance of the form and can be set without
        /// holding a form instance.
        /// </summary>
        public static string vPais = "";
        public static string vConsignatario = "";
        public static string vDirDestino = "";
        /// <summary>
        /// Public state flags, readable and settable from outside the form.
        /// </summary>
        public bool vManifiestoModificado = false;
        /// <summary>
        /// Set by IntroduccionDatos: false when the operator keeps the same sender for the next
        /// house, true when a new sender is started.
        /// </summary>
        public bool vNuevoCliente = true;
        /// <summary>
        /// When true, the next IntroduccionDatos clears the house, recipient and shipment fields
        /// and asks about the sender; IntroduccionDatos then sets it back to false.
        /// </summary>
        public bool vEtiquetaGenerada = false;
        public bool vManifiestoGenerado = false;
        /// <summary>
        /// True while the invoice grid's last row belongs to the current house, so ConformarFactura
        /// replaces that row instead of adding a second one; IntroduccionDatos resets it when a new
        /// house starts.
        /// </summary>
        public bool vFacturaGenerada = false;
        /// <summary>
        /// With vGenerarFactura, decides which button btnConformarEtiqueta_Click shows after a
        /// successful validation; this one is checked first.
        /// </summary>
        public bool vGenerarEtiqueta = false;
        public bool vGenerarFactura = false;
        /// <summary>
        /// Text and background used while the mouse is over a link; color_texto_normal with a
        /// transparent background is the resting look restored by MouseLeave and ActivateLastLink.
        /// </summary>
        Color color_texto_resaltado = Color.DarkSlateGray;
        Color color_texto_normal = Color.LightGray;
        Color color_fondo_llegada = Color.LightGray;
        /// <summary>
        /// Seventeen entries, as many as arrUnidadDestino, and equal colors sit at the same
        /// positions as equal codes there (the first four are Blue and HAV, the last is Black and
        /// IJV).
        /// </summary>
        Color[] arrDestinoColor = new Color[]{
            Color.Blue,
            Color.Blue,
            Color.Blue,
            Color.Blue,
            Color.Red,
            Color.Red,
            Color.Violet,
            Color.DarkOrange,
            Color.DarkOrange,
            Color.White,
            Color.White,
            Color.Green,
            Color.Green,
            Color.Green,
            Color.Yellow,
            Color.Yellow,
            Color.Black
        };

        /// <summary>
        /// Seventeen codes, lined up position by position with arrDestinoColor.
        /// </summary>
        string[] arrUnidadDestino = new string[]{
            "HAV",
            "HAV",
            "HAV",
            "HAV",
            "VRA",
            "VRA",
            "CFG",
            "SNU",
            "SNU",
            "CMW",
            "CMW",
            "HOG",
            "HOG",
            "HOG",
            "SCU",
            "SCU",
            "IJV"
        };

        /// <summary>
        /// Empty list created with the form.
        /// </summary>
        List<string> ListaPasaportes = new List<String>();

        /// <summary>
        /// Container for components that need disposing; null until something assigns it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Paqueteria()
        {
            // Creates and lays out the form's controls, so every control field below is set only
            // after this call and no handler may run before it.
            InitializeComponent();

        }

        /// <summary>
        /// Gives back the link of the page being left: enables it again and restores the normal
        /// colors. "ACERCA_DE" and an empty lastLink match no case, so leaving the About page
        /// re-enables nothing.
        /// </summary>
        private void ActivateLastLink()
        {
            switch (lastLink)
            {
                case "INTRO_DATOS":
                    lnkIntroDatos.Enabled = true;
                    lnkIntroDatos.ForeColor = color_texto_normal;
                    lnkIntroDatos.BackColor = Color.Transparent;
                    break;
                case "ETIQUETA":
                    lnkEtiqueta.Enabled = true;
                    lnkEtiqueta.ForeColor = color_texto_normal;
                    lnkEtiqueta.BackColor = Color.Transparent;
                    break;
                case "MANIFIESTO":
                    lnkManifiesto.Enabled = true;
                    lnkManifiesto.ForeColor = color_texto_normal;
                    lnkManifiesto.BackColor = Color.Transparent;
                    break;
                case "FACTURA":
                    lnkFactura.Enabled = true;
                    lnkFactura.ForeColor = color_texto_normal;
                    lnkFactura.BackColor = Color.Transparent;
                    break;
            }
        }

        /// <summary>
        /// Opens the label page with the entry data. Before it runs, the label link must be the
        /// current one, and the invoice and manifest links are greyed so they can't be used from
        /// here.
        /// </summary>
        private void ConformarEtiqueta()
        {
            ActivateLastLink();

            lastLink = "ETIQUETA";
            DeshabilitarEnlace(lnkEtiqueta, Color.White, Color.Black);
            DeshabilitarEnlace(lnkFactura, Color.Transparent, Color.Gray);
            DeshabilitarEnlace(lnkManifiesto, Color.Transparent, Color.Gray);
            btnConformarFactura.Visible = false;

            // Keeps the QR image shown on the entry page so ActualizarImagenQR can show it again.
            Current_QR = imgCodigoQR.Image;
            // The house number, package count and weight are copied into the QR boxes before
            // LimpiarDatosQR runs.
            txtNroHouseQR.Text = txtNroHouse.Text;
            numCantBultosQR.Value = (decimal)numCantBultos.Value;
            numPesoQR.Value = (decimal)numPeso.Value;

            LimpiarDatosQR();

            // For a single-house label the house count and the per-house fields are locked, so
            // only the values copied above are used.
            if (cboxEtiquetaHouseUnico.Checked)
            {
                numCantHouses.Enabled = false;
                txtNroHouseQR.Enabled = false;
                numCantBultosQR.Enabled = false;
                numPesoQR.Enabled = false;
            }


            // One padded value goes to both boxes. PadRight(13) pads with spaces up to 13
            // characters and leaves longer text as it is: "12345" becomes "12345" plus eight
            // spaces.
            txtNroGuiaEtiqueta.Text = txtNroGuiaQR.Text = txtNroGuia.Text.PadRight(13);


            // TrimStart removes leading whitespace only, so the destination's trailing text is
            // kept.
            txtDestinoEtiqueta.Text = cmbDestinoFinal.Text.TrimStart();
            // N2 gives two decimals with group separators in the current culture: 2.5 becomes
            // "2.50" and 1234.5 becomes "1,234.50" in en-US.
            txtPesoEtiqueta.Text = String.Format("{0:N2}", numPesoQR.Value);
            txtContenidoEtiqueta.Text = txtContenido.Text;
            txtNroHouseEtiqueta.Text = txtNroHouse.Text;
            txtDestinatarioEtiqueta.Text = txtDestinatario.Text;
            // The recipient's identity goes both to the label and to the QR data.
            txtIdentidEtiqueta.Text = txtIdentidQR.Text = txtIdentid.Text;
            txtTelefDestEtiqueta.Text = txtTelefDestinatario.Text;
            txtDirDestEtiqueta.Text = txtDirDestinatario.Text;

            txtEmailDestEtiqueta.Text = txtEmail.Text;
            txtRemitenteEtiqueta.Text = txtRemitente.Text;
            txtTelefRemitEtiqueta.Text = txtTelefRemitente.Text;

            // Starts on the QR data tab with the label tab hidden, so the label preview stays out
            // of view until the page code shows it.
            tabEtiqueta.SelectedPage = tabNavDatosQR;
            tabNavEtiqueta.PageVisible = false;


            MarcoNavegacion.SelectedPage = navPageEtiqueta;
        }

        /// <summary>
        /// The colors are set on the disabled appearance, so they take effect only because the link
        /// is then disabled. White background with black text marks the current page; transparent
        /// with grey marks a link that can't be used yet.
        /// </summary>
        private void DeshabilitarEnlace(HyperLinkEdit HyperLink, Color ColorFondo, Color ColorTexto)
        {
            HyperLink.Properties.AppearanceDisabled.ForeColor = ColorTexto;
            HyperLink.Properties.AppearanceDisabled.BackColor = ColorFondo;
            HyperLink.Enabled = false;
        }

        private void lnkEtiqueta_OpenLink(object sender, DevExpress.XtraEditors.Controls.OpenLinkEventArgs e)
        {
            ConformarEtiqueta();
        }

        private void lnkIntroDatos_MouseMove(object sender, MouseEventArgs e)
        {
            // Hover highlight. The MouseLeave handlers below restore the same resting colors that
            // ActivateLastLink uses.
            lnkIntroDatos.ForeColor = color_texto_resaltado;
            lnkIntroDatos.BackColor = color_fondo_llegada;
        }

        private void lnkEtiqueta_MouseMove(object sender, MouseEventArgs e)
        {
            lnkEtiqueta.ForeColor = color_texto_resaltado;
            lnkEtiqueta.BackColor = color_fondo_llegada;
        }

        private void lnkFactura_MouseMove(object sender, MouseEventArgs e)
        {
            lnkFactura.ForeColor = color_texto_resaltado;
            lnkFactura.BackColor = color_fondo_llegada;
        }

        private void lnkManifiesto_MouseMove(object sender, MouseEventArgs e)
        {
            lnkManifiesto.ForeColor = color_texto_resaltado;
            lnkManifiesto.BackColor = color_fondo_llegada;
        }

        private void lnkIntroDatos_MouseLeave(object sender, EventArgs e)
        {
            lnkIntroDatos.ForeColor = color_texto_normal;
            lnkIntroDatos.BackColor = Color.Transparent;
        }

        private void lnkEtiqueta_MouseLeave(object sender, EventArgs e)
        {
            lnkEtiqueta.ForeColor = color_texto_normal;
            lnkEtiqueta.BackColor = Color.Transparent;
        }

        private void lnkFactura_MouseLeave(object sender, EventArgs e)
        {
            lnkFactura.ForeColor = color_texto_normal;
            lnkFactura.BackColor = Color.Transparent;
        }

        private void lnkManifiesto_MouseLeave(object sender, EventArgs e)
        {
            lnkManifiesto.ForeColor = color_texto_normal;
            lnkManifiesto.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Opens the manifest page. Unlike the label and invoice pages, it greys no other link.
        /// </summary>
        private void ConformarManifiesto()
        {
            ActivateLastLink();

            lastLink = "MANIFIESTO";
            DeshabilitarEnlace(lnkManifiesto, Color.White, Color.Black);

            MarcoNavegacion.SelectedPage = navPageManifiesto;
            // The guide number is copied only while the manifest box is empty, so a number typed
            // there earlier survives later visits.
            if (txtNroGuiaManifiesto.Text == "")
            {
                txtNroGuiaManifiesto.Text = txtNroGuia.Text;
            }



            // Puts the cursor on the sack count, the first field the operator fills on this page.
            txtTotalSacas.Focus();

            MarcoNavegacion.SelectedPage = navPageManifiesto;
        }

        private void lnkManifiesto_OpenLink(object sender, DevExpress.XtraEditors.Controls.OpenLinkEventArgs e)
        {
            ConformarManifiesto();
        }

        /// <summary>
        /// Opens the invoice page. The header comes from the sender and house fields, and the
        /// invoice number is the house number. One grid row is added for the current house, and the
        /// total is then summed again over every row.
        /// </summary>
        private void ConformarFactura()
        {
            ActivateLastLink();

            lastLink = "FACTURA";
            DeshabilitarEnlace(lnkFactura, Color.White, Color.Black);
            // Greys the manifest link and hides its button, so the manifest can't be opened from
            // the invoice page.
            DeshabilitarEnlace(lnkManifiesto, Color.Transparent, Color.Gray);
            btnConformarManifiesto.Visible = false;

            txtClienteFactura.Text = txtRemitente.Text;
            txtNroFactura.Text = txtNroHouse.Text;
            txtDireccFactura.Text = txtDirRemitente.Text;
            txtTelefFactura.Text = txtTelefRemitente.Text;
            txtGuiaHouseFactura.Text = txtNroGuia.Text;
            txtNroHouseFactura.Text = txtNroHouse.Text;

            // The grid keeps the rows of the client's earlier houses; the row that an earlier visit
            // added for the current house is replaced.
            if (vFacturaGenerada) dgDatosFactura.Rows.RemoveAt(dgDatosFactura.RowCount - 1);
            vFacturaGenerada = true;
            // Eight cells; the last is unit amount times package count. For example, an amount of
            // 12.50 with 3 packages gives 37.50, and column 7 is what the total below adds up.
            dgDatosFactura.Rows.Add(new object[]{txtContenido.Text,
                                                 txtNaturaleza.Text,
                                                 numPeso.Value,
                                                 txtMedidaBulto.Text,
                                                 "UNO",
                                                 numCantBultos.Value,
                                                 numImporte.Value,
                                                 numImporte.Value*numCantBultos.Value});

            // The total is the sum of the rows' amounts.
            double n = 0;
            for (int i = 0; i < dgDatosFactura.RowCount; i++) n += Convert.ToDouble(dgDatosFactura.Rows[i].Cells[7].Value);
            // The total is written with the current culture's default double format, with no fixed
            // number of decimals.
            txtImporteTotalFactura.Text = n.ToString();

            MarcoNavegacion.SelectedPage = navPageFactura;
        }

        private void lnkFactura_OpenLink(object sender, DevExpress.XtraEditors.Controls.OpenLinkEventArgs e)
        {
            ConformarFactura();
        }

        /// <summary>
        /// Shows the About page without disabling its own link. Since ActivateLastLink ignores
        /// "ACERCA_DE", leaving this page restores no link.
        /// </summary>
        private void lnkAcercaDe_OpenLink(object sender, DevExpress.XtraEditors.Controls.OpenLinkEventArgs e)
        {
            MarcoNavegacion.SelectedPage = navPageAcercaDe;
            ActivateLastLink();
            lastLink = "ACERCA_DE";
        }

        /// <summary>
        /// Returns to the entry page and greys out the label, invoice and manifest links. It also
        /// hides the two buttons that btnConformarEtiqueta_Click shows, so the operator has to
        /// validate again before going on.
        /// </summary>
        private void IntroduccionDatos()
        {
            ActivateLastLink();
            DeshabilitarEnlace(lnkIntroDatos, Color.White, Color.Black);
            DeshabilitarEnlace(lnkEtiqueta, Color.Transparent, Color.Gray);
            DeshabilitarEnlace(lnkFactura, Color.Transparent, Color.Gray);
            DeshabilitarEnlace(lnkManifiesto, Color.Transparent, Color.Gray);
            btnConformarEtiqueta.Visible = false;
            btnModificarFactura.Visible = false;
            lastLink = "INTRO_DATOS";

            // Runs once a label has been made: it starts a new house for the same guide or for a
            // new sender.
            if (vEtiquetaGenerada)
            {

                LimpiarDatosQR();
                vEtiquetaGenerada = false;
                vFacturaGenerada = false;
                txtNroHouse.Text = "";

                txtDestinatario.Text = "";
                txtTelefDestinatario.Text = "";
                txtIdentid.Text = "";
                txtDirDestinatario.Text = "";
                txtEmail.Text = "";

                // SelectedIndex -1 leaves no destination selected, which the operator has to
                // choose again.
                cmbDestinoFinal.SelectedIndex = -1;

                txtMedidaLargo.Text = "";
                txtMedidaAncho.Text = "";
                txtMedidaAlto.Text = "";
                txtContenido.Text = "";
                // Weight and package count go back to 1 and the amount to 0. Because
                // btnConformarEtiqueta_Click rejects an amount of 0, the amount has to be entered
                // again for each house.
                numPeso.Value = (decimal)1.0;
                txtNaturaleza.Text = "";
                numCantBultos.Value = (decimal)1.0;
                numImporte.Value = (decimal)0.0;
                // Index 1 is selected in both combo boxes, so neither is left empty for the
                // validation.
                cmbHouseCobrado.SelectedIndex = 1;
                cmbCargaAsegurada.SelectedIndex = 1;
                DialogResult dr = MessageBox.Show("Desea continuar operando con el mismo cliente?", "Confirmación", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                // Keeping the client locks the sender group and the guide number and keeps the
                // invoice grid, so the next house's row is added after this client's earlier rows.
                if (dr == DialogResult.Yes)
                {
                    vNuevoCliente = false;
                    grpDatosRemitente.Enabled = false;
                    txtNroGuia.ReadOnly = true;
                    txtNroHouse.Focus();
                }
                else
                {
                    // A new client clears the sender data, the invoice grid and the guide number,
                    // and opens them again for editing.
                    txtRemitente.Text = "";
                    txtTelefRemitente.Text = "";
                    txtDirRemitente.Text = "";
                    txtPasaporteRemitente.Text = "";
                    vNuevoCliente = true;
                    grpDatosRemitente.Enabled = true;
                    dgDatosFactura.Rows.Clear();

                    txtNroGuia.Text = "";
                    txtNroGuia.ReadOnly = false;
                    txtNroGuia.Focus();
                }
            }

            // Checks Enabled only. ReadOnly, set above, doesn't change Enabled.
            if (txtNroGuia.Enabled)
                txtNroGuia.Focus();
            else
                txtNroHouse.Focus();

            MarcoNavegacion.SelectedPage = navPageIntroDatos;
        }

        private void lnkIntroDatos_OpenLink(object sender, DevExpress.XtraEditors.Controls.OpenLinkEventArgs e)
        {
            IntroduccionDatos();
        }

        /// <summary>
        /// Validates the entry page in four groups, in this order: guide and house, recipient,
        /// shipment, sender. The first group with a gap shows its message and stops. Only when all
        /// four pass is a button shown to go on.
        /// </summary>
        private void btnConformarEtiqueta_Click(object sender, EventArgs e)
        {
            // Built before the checks, so the package size text is set even when validation fails.
            // Entries 40, 30 and 20 give "40 X 30 X 20"; the height isn't required, so a blank one
            // gives "40 X 30 X ".
            txtMedidaBulto.Text = txtMedidaLargo.Text + " X " + txtMedidaAncho.Text + " X " + txtMedidaAlto.Text;

            if (txtNroGuia.Text == "" || txtNroHouse.Text == "")
            {
                MessageBox.Show("Faltan el Nro. Guía o el Nro House", "Validación", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if (txtDestinatario.Text == "" || txtIdentid.Text == "" || txtDirDestinatario.Text == "")
            {
                MessageBox.Show("Faltan datos del Destinatario", "Validación", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if (txtContenido.Text == ""
                || txtMedidaLargo.Text == "" || txtMedidaAncho.Text == "" || txtNaturaleza.Text == ""
                || cmbHouseCobrado.SelectedIndex == -1 || cmbCargaAsegurada.SelectedIndex == -1 || numPeso.Value.ToString() == "" || numCantBultos.Value.ToString() == "" || numImporte.Value == 0)
            {
                MessageBox.Show("Faltan datos del Envío", "Validación", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if (txtRemitente.Text == "" || txtDirRemitente.Text == "" || txtPasaporteRemitente.Text == "")
            {
                MessageBox.Show("Faltan datos del Remitente", "Validación", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else
            {
                // vGenerarEtiqueta wins when both flags are set. With both false, nothing is shown
                // even though every check passed.
                if (vGenerarEtiqueta)
                    btnConformarEtiqueta.Visible = true;
                else
                    if (vGenerarFactura)
                        btnModificarFactura.Visible = true;
            }
        }

        /// <summary>
        /// Shows Current_QR again and resizes the QR boxes and the house number box to fixed
        /// heights, keeping their widths. A new Font object is made on each call.
        /// </summary>
        private void ActualizarImagenQR()
        {
            imgCodigoQR.Size = new Size(imgCodigoQR.Size.Width, 229);
            imgCodigoQR.Image = Current_QR;
            imgCodigoQREtiqueta.Size = new Size(imgCodigoQREtiqueta.Size.Width, 229);
            txtNroHouseEtiqueta.Size = new Size(txtNroHouseEtiqueta.Size.Width, 65);
            txtNroHouseEtiqueta.Font = new Font("Microsoft Sans Serif", 40, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        }

        /// <summary>
        /// Loads the selected row of dgDatosHousesQR into the house edit boxes. Cells 0 to 3 hold
        /// the row's title value, house number, package count and weight. It needs a current row,
        /// because a null CurrentRow makes the first line throw.
        /// </summary>
        private void RefrescarDatosHouse()
        {
            gboxDatosHouse.Text = String.Format("[ Datos del House {0} ]", dgDatosHousesQR.CurrentRow.Cells[0].Value);
            // A house never saved holds null cells and has nothing to load: the boxes keep what
            // they hold. A house number that is null becomes an empty string. The count and
            // weight columns throw on text that isn't a number.
            if (dgDatosHousesQR.CurrentRow.Cells[2].Value == null) return;
            txtNroHouseQR.Text = dgDatosHousesQR.CurrentRow.Cells[1].Value == null ? "" : dgDatosHousesQR.CurrentRow.Cells[1].Value.ToString();
            // Assigning to a NumericUpDown throws ArgumentOutOfRangeException when the value is
            // outside its Minimum and Maximum.
            numCantBultosQR.Value = Convert.ToInt16(dgDatosHousesQR.CurrentRow.Cells[2].Value.ToString());
            numPesoQR.Value = Convert.ToDecimal(dgDatosHousesQR.CurrentRow.Cells[3].Value.ToString());
        }

        /// <summary>
        /// Lets control keys such as Backspace through, along with characters that Char.IsDigit
        /// accepts; every other key is marked handled and never reaches the box.
        /// </summary>
        private void SoloDigitos_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Checks an identity number of at least 11 characters with a weighted check digit. Digits
        /// 0 to 9 are weighted 2, 1, 9, 8, 7, 6, 5, 4, 3, 2, and the check value must equal digit
        /// 10. Characters after the eleventh are ignored.
        /// </summary>
        private bool IdentidadValido(string identid)
        {

            if (identid.Length < 11)
                return false;

            int nSum = 0;
            int nMultiply = 2;

            try
            {
                // The weight starts at 2, drops by one and wraps from 1 to 9, giving the weight
                // sequence above. Example: "10000000008" gives a sum of 1×2 = 2 and a check of (10
                // − 2) % 10 = 8, which matches its last digit, so it returns true.
                for (int x = 0; x < 10; x++)
                {
                    // A character that isn't a digit makes Convert.ToInt16 throw, and the catch
                    // below turns that into false.
                    nSum += Convert.ToInt16(identid.Substring(x, 1)) * nMultiply;
                    nMultiply = nMultiply - 1 > 0 ? nMultiply - 1 : 9;
                }
                // The outer % 10 maps a sum that is already a multiple of 10 to a check of 0
                // instead of 10.
                int nCheck = (10 - nSum % 10) % 10;

                if (nCheck == Convert.ToInt16(identid.Substring(10, 1)))
                    return true;
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Control fields used by the methods above; each stays null until InitializeComponent
        /// assigns it.
        /// </summary>
        private System.Windows.Forms.SplitContainer ContenedorDePaneles;
        private DevExpress.XtraEditors.HyperLinkEdit lnkFactura;
        private DevExpress.XtraEditors.HyperLinkEdit lnkManifiesto;
        private DevExpress.XtraEditors.HyperLinkEdit lnkEtiqueta;
        private DevExpress.XtraBars.Navigation.NavigationFrame MarcoNavegacion;
        private DevExpress.XtraBars.Navigation.NavigationPage navPageIntroDatos;
        private DevExpress.XtraBars.Navigation.NavigationPage navPageFactura;
        private DevExpress.XtraBars.Navigation.NavigationPage navigationPage1;
        private DevExpress.XtraEditors.HyperLinkEdit lnkConfig;
        private DevExpress.XtraEditors.HyperLinkEdit lnkDescargaApp;
        private DevExpress.XtraEditors.HyperLinkEdit lnkAcercaDe;
        private DevExpress.XtraEditors.SeparatorControl separadorIzquierdo;
        private DevExpress.XtraEditors.HyperLinkEdit lnkIntroDatos;
        private DevExpress.XtraBars.Navigation.NavigationPage navPageAcercaDe;
        private DevExpress.XtraBars.Navigation.NavigationPage navPageEtiqueta;
        private DevExpress.XtraEditors.SimpleButton btnValidarDatosEntrada;
        private System.Windows.Forms.GroupBox grpDatosRemitente;
        private System.Windows.Forms.TextBox txtPasaporteRemitente;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txtTelefRemitente;
        private System.Windows.Forms.TextBox txtRemitente;
        private System.Windows.Forms.TextBox txtDirRemitente;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.GroupBox grpDatosDestinatario;
        private System.Windows.Forms.TextBox txtContenido;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtDestinatario;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.Label label110;
        private System.Windows.Forms.NumericUpDown numPeso;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown numImporte;
        private System.Windows.Forms.NumericUpDown numCantBultos;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtIdentid;
        private System.Windows.Forms.TextBox txtTelefDestinatario;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtNaturaleza;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label labNombreDestinatario;
        private System.Windows.Forms.TextBox txtDirDestinatario;
        private System.Windows.Forms.TextBox txtMedidaBulto;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label txtDireccion;
        private System.Windows.Forms.ComboBox cmbCargaAsegurada;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtNroHouse;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtNroGuia;
        /// <summary>
        /// Tab pane of the label page: the QR data tab and the label tab that ConformarEtiqueta
        /// hides.
        /// </summary>
        private DevExpress.XtraBars.Navigation.TabPane tabEtiqueta;
        private DevExpress.XtraBars.Navigation.TabNavigationPage tabNavEtiqueta;
        private DevExpress.XtraBars.Navigation.TabNavigationPage tabNavDatosQR;
        private System.Windows.Forms.Label labTextoQR;
        private System.Windows.Forms.CheckBox chkDiferenciarCodigo;
        private System.Windows.Forms.Label label21;
        /// <summary>
        /// Grid read by RefrescarDatosHouse, where cells 0 to 3 of a row hold its title value,
        /// house number, package count and weight.
        /// </summary>
        private System.Windows.Forms.DataGridView dgDatosHousesQR;
        private System.Windows.Forms.GroupBox gboxDatosHouse;
        private System.Windows.Forms.NumericUpDown numPesoQR;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.NumericUpDown numCantBultosQR;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox txtNroHouseQR;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.NumericUpDown numCantHouses;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox txtIdentidQR;
        private System.Windows.Forms.TextBox txtNroGuiaQR;
        private System.Windows.Forms.Label label27;
        /// <summary>
        /// ConformarEtiqueta saves its image in Current_QR, and ActualizarImagenQR puts that image
        /// back.
        /// </summary>
        private System.Windows.Forms.PictureBox imgCodigoQR;
        private DevExpress.XtraEditors.SimpleButton btnGenerarQR;
        private DevExpress.XtraEditors.SimpleButton btnActualizaGridQR;
        private DevExpress.XtraEditors.SimpleButton btnMostrarEtiqueta;
        private DevExpress.XtraEditors.SimpleButton btnLimpiarDatosQR;
        private System.Windows.Forms.PictureBox imgCodigoQREtiqueta;
        private System.Windows.Forms.Label labAgenteTransitario;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label30;
        /// <summary>
        /// ActualizarImagenQR changes this box's height and font.
        /// </summary>
        private System.Windows.Forms.TextBox txtNroHouseEtiqueta;
        private System.Windows.Forms.TextBox txtContenidoEtiqueta;
        private System.Windows.Forms.TextBox txtPesoEtiqueta;
        private System.Windows.Forms.TextBox txtDestinoEtiqueta;
        private System.Windows.Forms.TextBox txtNroGuiaEtiqueta;
        /// <summary>
        /// ConformarEtiqueta copies its text, with leading whitespace removed, to the label's
        /// destination; IntroduccionDatos clears its selection for each new house.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbDestinoFinal;
        private System.Windows.Forms.TextBox txtEmailDestEtiqueta;
        private DevExpress.XtraEditors.SimpleButton btnGenerarEtiqueta;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.TextBox txtDirDestEtiqueta;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.TextBox txtTelefRemitEtiqueta;
        private System.Windows.Forms.TextBox txtTelefDestEtiqueta;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.TextBox txtIdentidEtiqueta;
        private System.Windows.Forms.TextBox txtRemitenteEtiqueta;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.TextBox txtDestinatarioEtiqueta;
        private System.Windows.Forms.DataGridView dgManifiesto;
        private System.Windows.Forms.TextBox txtTotalPersonasManifiesto;
        private System.Windows.Forms.TextBox txtBultosManifiesto;
        /// <summary>
        /// Filled from the entry page's guide number only while it is empty.
        /// </summary>
        private System.Windows.Forms.TextBox txtNroGuiaManifiesto;
        private System.Windows.Forms.TextBox txtCantHouseManifiesto;
        private System.Windows.Forms.TextBox txtConsignatario;
        private System.Windows.Forms.TextBox txtPaisManifiesto;
        private System.Windows.Forms.TextBox txtAgenteTransitario;
        private System.Windows.Forms.Label label45;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.Label label43;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.DateTimePicker FechaManifiesto;
        private System.Windows.Forms.TextBox txtPesoManifiesto;
        private System.Windows.Forms.Label label46;
        private DevExpress.XtraEditors.SimpleButton btnSalvarManifiesto;
        private DevExpress.XtraEditors.SimpleButton btnGenerarManifiesto;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgNum;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgNroHouse;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgCantBultos;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgPeso;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgIndice;
        private System.Windows.Forms.Label labGarravik;
        private System.Windows.Forms.Label labGarravikEtiqueta;
        private System.Windows.Forms.CheckBox cboxCopiaExcel;
        private System.Windows.Forms.CheckBox cboxCopiaManifiesto;
        private System.Windows.Forms.ComboBox cmbHouseCobrado;
        /// <summary>
        /// Receives the focus when the manifest page opens.
        /// </summary>
        private System.Windows.Forms.TextBox txtTotalSacas;
        /// <summary>
        /// When checked, ConformarEtiqueta locks the house count and the per-house QR fields.
        /// </summary>
        private System.Windows.Forms.CheckBox cboxEtiquetaHouseUnico;
        private System.Windows.Forms.TextBox txtTelefFactura;
        private System.Windows.Forms.Label label50;
        private System.Windows.Forms.TextBox txtClienteFactura;
        private System.Windows.Forms.Label label51;
        private System.Windows.Forms.TextBox txtDireccFactura;
        private System.Windows.Forms.Label label52;
        private System.Windows.Forms.TextBox txtGuiaHouseFactura;
        private System.Windows.Forms.TextBox txtNroHouseFactura;
        private System.Windows.Forms.Label label53;
        private System.Windows.Forms.Label label55;
        private System.Windows.Forms.DateTimePicker FechaFactura;
        private System.Windows.Forms.Label label49;
        /// <summary>
        /// Holds the sum of column 7 of the invoice grid, written by ConformarFactura.
        /// </summary>
        private System.Windows.Forms.TextBox txtImporteTotalFactura;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.TextBox txtNroFactura;
        private System.Windows.Forms.Label label47;
        /// <summary>
        /// Invoice rows. It is cleared only when a new client is started, so a kept client's houses
        /// add up here, one row per house.
        /// </summary>
        private System.Windows.Forms.DataGridView dgDatosFactura;
        private System.Windows.Forms.CheckBox cboxCopiaFactura;
        private DevExpress.XtraEditors.SimpleButton btnGenerarFacturaPDF;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.GroupBox gboxDatosEnvio;
        private System.Windows.Forms.Label label54;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtMedidaAncho;
        private System.Windows.Forms.TextBox txtMedidaAlto;
        /// <summary>
        /// Length, width and height; the validation requires the first two, and all three are
        /// joined into txtMedidaBulto.
        /// </summary>
        private System.Windows.Forms.TextBox txtMedidaLargo;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgBustos;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgNombreRemit;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgPasaporte;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgNombreDest;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgIdentid;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgTelefDest;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgDirecDest;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgIdentifHouse;
        private System.Windows.Forms.DataGridViewTextBoxColumn cdgUnidadDestino;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
        private System.Windows.Forms.TextBox txtUnidadDestino;
        private DevExpress.XtraBars.Navigation.NavigationPage navPageManifiesto;
        /// <summary>
        /// Shown only by a successful validation when vGenerarEtiqueta is set; IntroduccionDatos
        /// hides it again.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton btnConformarEtiqueta;
        /// <summary>
        /// Hidden when ConformarEtiqueta opens the label page.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton btnConformarFactura;
        /// <summary>
        /// Hidden when ConformarFactura opens the invoice page.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton btnConformarManifiesto;
        private System.Windows.Forms.Label label2;
        private DevExpress.XtraEditors.SimpleButton btnContinuarIntroDatos;
        /// <summary>
        /// Shown by a successful validation when vGenerarFactura is set and vGenerarEtiqueta is
        /// not; IntroduccionDatos hides it again.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton btnModificarFactura;
    }
}
