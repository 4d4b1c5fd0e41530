/*
 * Builds the text for a shipment QR code from a waybill number, an identity number and a grid of
 * houses, draws the code with Zen.Barcode, and shows it on a label page coloured by final
 * destination. Each saved house is also mirrored into a manifest grid. The weight, package, house
 * and person totals for that grid sit in text boxes and are adjusted step by step on every add,
 * edit and removal, not recomputed. Cell 4 of the house grid links each house row to its manifest
 * row through the house number it was last saved under. The manifest is saved to and loaded from
 * an XML file, and vManifiestoModificado, ListaPasaportes and Current_QR are shared across these
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using Zen.Barcode;

using DevExpress.XtraEditors;
using DevExpress.XtraBars.Navigation;

namespace Paqueteria
{
    public partial class Paqueteria: Form
    {
        /// <summary>
        /// Rebuilds the QR text as "waybill/identity/count" followed by three fields per house row.
        /// For example, waybill "123-4567", identity "X", two rows, the first saved as house "H1"
        /// with 3 packages and weight "2.5", and the second a row added by the count spinner
        /// (packages 1, weight 1, no house) give "123-4567/X/2/H1/3/2.5//1/1". The generate button
        /// is enabled only when no row lacks a house number or has a weight shown as "0".
        /// </summary>
        private void GenerarTextoQR()
        {
            // Starts true and is cleared by any row that fails the check inside the loop.
            bool vTodosLosDatos = true;

            labTextoQR.Text = String.Format("{0}/{1}/{2}", txtNroGuia.Text, txtIdentid.Text, numCantHouses.Value);

            // Each house adds three fields in grid order: house number (cell 1), packages (cell 2)
            // and weight (cell 3); a house never saved adds them empty.
            for (int i = 0; i < dgDatosHousesQR.RowCount; i++)
            {
                labTextoQR.Text += string.Format("/{0}/{1}/{2}", dgDatosHousesQR.Rows[i].Cells[1].Value == null ? "" : dgDatosHousesQR.Rows[i].Cells[1].Value.ToString(), dgDatosHousesQR.Rows[i].Cells[2].Value, dgDatosHousesQR.Rows[i].Cells[3].Value);
                if ((dgDatosHousesQR.Rows[i].Cells[1].Value == null) || (dgDatosHousesQR.Rows[i].Cells[3].Value.ToString() == "0"))
                    vTodosLosDatos = false;
            }

            labTextoQR.Text = labTextoQR.Text;

            btnGenerarQR.Enabled = vTodosLosDatos;
        }

        /// <summary>
        /// Keeps the house grid the same length as the count spinner. Shrinking deletes rows while
        /// the grid is longer than the count, starting with the last row made current, and takes
        /// each deleted house's share back out of the manifest. Growing appends numbered
        /// placeholder rows. Both paths finish on the first row, reload the editor fields and
        /// rebuild the QR text, so the QR never describes a different number of houses than the
        /// grid.
        /// </summary>
        private void numCantHouses_ValueChanged(object sender, EventArgs e)
        {
             int acum;

            acum = dgDatosHousesQR.RowCount;
            if(acum > numCantHouses.Value)
            {
                // The current row is the one removed on each pass, so the loop begins from the
                // last row.
                dgDatosHousesQR.CurrentCell = dgDatosHousesQR.Rows[acum - 1].Cells[0];
                string vNroHouse;
                while (acum > numCantHouses.Value)
                {
                    // Cell 4 holds the house number under which the row was first put into the
                    // manifest. An empty string means the row never reached the manifest, so there
                    // is no manifest row to remove. A removed row's weight, packages and house
                    // come off the manifest totals.
                    vNroHouse = (string)dgDatosHousesQR.CurrentRow.Cells[4].Value;
                    if(vNroHouse != "")
                    {
                        DataGridViewRow vFila = dgManifiesto.Rows[IndiceNroHouse(vNroHouse)];
                        // Example: a manifest weight of 12.5 and a removed row weight of 2.5 leave
                        // 10. Packages and the house count drop the same way.
                        txtPesoManifiesto.Text = (Convert.ToDouble(txtPesoManifiesto.Text) - Convert.ToDouble(vFila.Cells[2].Value.ToString())).ToString();
                        txtBultosManifiesto.Text = (Convert.ToDouble(txtBultosManifiesto.Text) - Convert.ToDouble(vFila.Cells[3].Value.ToString())).ToString();
                        txtCantHouseManifiesto.Text = (Convert.ToInt16(txtCantHouseManifiesto.Text) - 1).ToString();
                        // The manifest row goes before the grid row, which is removed after the
                        // branch whether or not it had a manifest entry.
                        dgManifiesto.Rows.Remove(vFila);
                        vManifiestoModificado = true;
                    }
                    dgDatosHousesQR.Rows.Remove(dgDatosHousesQR.CurrentRow);
                    acum--;
                }
            }
            else
            {
                // New rows have no house number yet, so no QR can be generated until each is
                // saved.
                btnGenerarQR.Enabled = false;

                dgDatosHousesQR.CurrentCell = dgDatosHousesQR.Rows[acum - 1].Cells[0];
                while (acum < numCantHouses.Value)
                {
                    acum++;
                    // Columns are the display number, house number, packages, weight and manifest
                    // key. The key is "" rather than null, so both the removal test above and the
                    // first-save test in the save handlers treat the row as not yet in the
                    // manifest.
                    dgDatosHousesQR.Rows.Add(new object[] { acum, null, 1, 1, ""  });
                }
            }
            // The row moves back to the top before refreshing so that RefrescarDatosHouse reads
            // the first house.
            dgDatosHousesQR.CurrentCell = dgDatosHousesQR.Rows[0].Cells[0];
            RefrescarDatosHouse();
            GenerarTextoQR();
        }
        /// <summary>
        /// Reports a duplicate only when some other row's manifest key in cell 4 equals the
        /// candidate. The current row is skipped, so saving a house again under its own number is
        /// allowed. Keys are compared, not the visible house numbers in cell 1.
        /// </summary>
        bool ExisteHouse(string strNroHouse)
        {
            string vNroHouse;

            for (int i = 0; i < dgDatosHousesQR.Rows.Count; i++)
            {
                vNroHouse = (string)dgDatosHousesQR.Rows[i].Cells[4].Value;
                if (vNroHouse == strNroHouse && dgDatosHousesQR.CurrentRow.Index != i) return true;
            }
            return false;
        }
        /// <summary>
        /// Validates the editor fields, writes them into the current house row, rebuilds the QR
        /// text, pushes the row into the manifest, then moves to the next row. The key in cell 4
        /// must be filled before ActualizarManifiesto runs, because that method finds the manifest
        /// row by it. An unsaved row gets a key that is not in the manifest yet, so it is added as
        /// a new house.
        /// </summary>
        private void ActualizarGridQR()
        {
            txtNroHouseQR.Text = txtNroHouseQR.Text.Trim();
            // The number is trimmed first, so a value of only spaces counts as empty.
            if (txtNroHouseQR.Text == "")
            {
                MessageBox.Show("El Nro. House es obligatorio", "Validación", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (numPesoQR.Value == 0)
            {
                MessageBox.Show("Peso no válido", "Validación", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // The duplicate check runs after trimming, so " H1" and "H1" are the same house.
            if (ExisteHouse(txtNroHouseQR.Text))
            {
                MessageBox.Show("Nro. de House duplicado", "Validación", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // N2 gives two decimals with the current culture's separators. A whole weight drops
            // its last three characters, so 3.00 is stored as "3", while 2.50 stays "2.50".
            string dec = string.Format("{0:N2}", numPesoQR.Value);
            if (numPesoQR.Value == (int)numPesoQR.Value) dec = dec.Substring(0, dec.Length - 3);

            dgDatosHousesQR.CurrentRow.Cells[1].Value = txtNroHouseQR.Text;
            dgDatosHousesQR.CurrentRow.Cells[2].Value = numCantBultosQR.Value;
            dgDatosHousesQR.CurrentRow.Cells[3].Value = dec;
            // The manifest key is set only the first time, so later edits find the same manifest
            // row even after the house number changes. It is null in the first row.
            if(Convert.ToString(dgDatosHousesQR.CurrentRow.Cells[4].Value) == "") dgDatosHousesQR.CurrentRow.Cells[4].Value = txtNroHouseQR.Text;

            GenerarTextoQR();

            // ActualizarManifiesto reads the weight and packages just written to cells 2 and 3, so
            // this call must stay after them.
            ActualizarManifiesto();

            // After a save the next row is selected and the house box gets focus, ready for the
            // next house. On the last row the selection stays put.
            if (dgDatosHousesQR.CurrentRow.Index < dgDatosHousesQR.RowCount - 1)
            {
                dgDatosHousesQR.CurrentCell = dgDatosHousesQR.Rows[dgDatosHousesQR.CurrentRow.Index + 1].Cells[0];
                txtNroHouseQR.Focus();
            }
        }
        /// <summary>
        /// Runs the same validate, store, QR, manifest and advance sequence as ActualizarGridQR for
        /// the button click. Both must change together, or the two ways of saving a house will
        /// diverge.
        /// </summary>
        private void btnActualizaGrid_Click(object sender, EventArgs e)
        {
            txtNroHouseQR.Text = txtNroHouseQR.Text.Trim();
            if (txtNroHouseQR.Text == "")
            {
                MessageBox.Show("El Nro. House es obligatorio", "Validación", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (numPesoQR.Value == 0)
            {
                MessageBox.Show("Peso no válido", "Validación", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (ExisteHouse(txtNroHouseQR.Text))
            {
                MessageBox.Show("Nro. de House duplicado", "Validación", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            string dec = string.Format("{0:N2}", numPesoQR.Value);
            if (numPesoQR.Value == (int)numPesoQR.Value) dec = dec.Substring(0, dec.Length - 3);

            dgDatosHousesQR.CurrentRow.Cells[1].Value = txtNroHouseQR.Text;
            dgDatosHousesQR.CurrentRow.Cells[2].Value = numCantBultosQR.Value;
            dgDatosHousesQR.CurrentRow.Cells[3].Value = dec;
            // The key is set the first time a house is saved: it is null in the first row and ""
            // in the rows added on a count change.
            if (Convert.ToString(dgDatosHousesQR.CurrentRow.Cells[4].Value) == "") dgDatosHousesQR.CurrentRow.Cells[4].Value = txtNroHouseQR.Text;

            GenerarTextoQR();

            ActualizarManifiesto();

            if (dgDatosHousesQR.CurrentRow.Index < dgDatosHousesQR.RowCount - 1)
            {
                dgDatosHousesQR.CurrentCell = dgDatosHousesQR.Rows[dgDatosHousesQR.CurrentRow.Index + 1].Cells[0];
                txtNroHouseQR.Focus();
            }
        }
        /// <summary>
        /// Only selection changes made while the grid has focus reload the editor. The many
        /// CurrentCell moves made in code elsewhere happen without grid focus, so they do not
        /// overwrite what the user is typing.
        /// </summary>
        private void dgDatosHouses_SelectionChanged(object sender, EventArgs e)
        {
            if (dgDatosHousesQR.Focused) RefrescarDatosHouse();
        }
        private void numPesoQR_ValueChanged(object sender, EventArgs e)
        {
            // Cuts the weight to two decimals without rounding: 2.349 becomes 234.9, then 234,
            // then 2.34. Setting Value again raises this handler once more, but the value no
            // longer changes, so the chain stops.
            numPesoQR.Value = ((int)(numPesoQR.Value * 100)) / (decimal)100;
        }
        private void numPesoQR_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The period key is dropped before it reaches the spinner.
            if (e.KeyChar == '.') e.Handled = true;
        }
        private void chkDiferenciarCodigo_CheckedChanged(object sender, EventArgs e)
        {
            // Both labels follow the checkbox together.
            labGarravikEtiqueta.Visible = labGarravik.Visible = chkDiferenciarCodigo.Checked;
        }

        /// <summary>
        /// Resets the QR side of the form for a new shipment: text, count, house grid, image and
        /// buttons. The manifest grid and its totals are left as they are. The first row gets a
        /// null key, which the save handlers treat the same as "".
        /// </summary>
        void LimpiarDatosQR()
        {
            labTextoQR.Text = "";
            // The count goes back to 1 without its handler, which would take the houses of the
            // rows it drops out of the manifest; the grid is rebuilt just below.
            numCantHouses.ValueChanged -= numCantHouses_ValueChanged;
            numCantHouses.Value = 1;
            numCantHouses.ValueChanged += numCantHouses_ValueChanged;
            // The grid is emptied after the count is set, so the single row added below matches
            // the count of 1.
            dgDatosHousesQR.Rows.Clear();
            // ActualizarImagenQR at the end shows this default image in place of the last drawn
            // code.
            Current_QR = Default_QR;

            btnGenerarQR.Enabled = false;
            btnMostrarEtiqueta.Enabled = false;
            dgDatosHousesQR.Rows.Add(new object[] { 1, null, null, null, null });
            ActualizarImagenQR();
        }

        private void btnLimpiarDatosQR_Click(object sender, EventArgs e)
        {
            LimpiarDatosQR();
        }

        private void txtIdentid_TextChanged(object sender, EventArgs e)
        {
            // The red colour is the only validity flag for the identity number. btnGenerarQR_Click
            // tests ForeColor instead of calling IdentidadValido again.
            txtIdentid.ForeColor = IdentidadValido(txtIdentid.Text) ? Color.Black : Color.Red;
        }

        /// <summary>
        /// Keeps the waybill number as three digits, a dash, then more digits, with the dash always
        /// at index 3. Only digits and backspace are accepted. Typing the fourth digit inserts the
        /// dash by itself, and the backspace cases move or drop the dash so it never stays in
        /// another position.
        /// </summary>
        private void txtNroGuia_KeyPress(object sender, KeyPressEventArgs e)
        {
            // For example, "123-4" with the caret at the end loses the "4" here. The key is not
            // marked handled, so the box still applies the backspace to "123-" and removes the
            // dash too.
            if (e.KeyChar == Convert.ToChar(Keys.Back) && txtNroGuia.Text.Length == 5 && txtNroGuia.SelectionStart == 5)
            {
                txtNroGuia.Text = txtNroGuia.Text.Remove(txtNroGuia.Text.Length - 1);
                txtNroGuia.SelectionStart = txtNroGuia.Text.Length;
            }
            else
            if (e.KeyChar == Convert.ToChar(Keys.Back) && txtNroGuia.SelectionStart == 4)
            {
                // A backspace right after the dash would remove it alone, so it is swallowed.
                e.Handled = true;
            }
            else
            if (e.KeyChar == Convert.ToChar(Keys.Back) && txtNroGuia.SelectionStart <= 3 && txtNroGuia.SelectionStart != 0 && txtNroGuia.Text.Length >= 4)
            {
                // Takes out the dash, puts it back one place further right, then lets the
                // backspace delete the character before the caret. For example, "123-45" with the
                // caret at 2 becomes "12345", then "1234-5", then "134-5", so the dash ends up at
                // index 3 again.
                int donde = txtNroGuia.SelectionStart;
                txtNroGuia.Text = txtNroGuia.Text.Remove(3, 1);
                // With only four digits left there is no digit to follow, so no dash is added.
                if (txtNroGuia.Text.Length != 4) txtNroGuia.Text = txtNroGuia.Text.Insert(4, "-");
                txtNroGuia.SelectionStart = donde;
            }
            else               
            if (e.KeyChar == Convert.ToChar(Keys.Back)) // back space
            {
                e.Handled = false; 
            }
            else
            if (!Char.IsDigit(e.KeyChar)) 
            {
                e.Handled = true; // Solo digitos
            }
            else
            if (txtNroGuia.Text.Length == 3)
            {
                // The dash is added only when exactly three characters are present. The typed
                // digit is appended here, and the key is handled so it is not entered twice.
                txtNroGuia.Text += "-" + e.KeyChar.ToString();
                txtNroGuia.SelectionStart = txtNroGuia.Text.Length;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Copies the current QR image to the label, writes the waybill number in spaced groups and
        /// opens the label tab. The button is enabled only after a successful QR generation.
        /// </summary>
        private void btnMostrarEtiqueta_Click(object sender, EventArgs e)
        {
            imgCodigoQREtiqueta.Image = imgCodigoQR.Image;
            // Splits the waybill number into groups for the label, as 3 chars, then chars 4..7,
            // then the rest after index 8 (skipping the dash). A shorter number is padded with
            // blanks to 8 characters first.
            string vGuia = txtNroGuia.Text.PadRight(8);
            // For example, "123-45678" becomes "123 4567 8", and "123-4" padded to "123-4   "
            // becomes "123 4   " with an empty last group.
            txtNroGuiaEtiqueta.Text = vGuia.Substring(0, 3) + " " + vGuia.Substring(4, 4) + " " + vGuia.Substring(8);
            tabNavEtiqueta.PageVisible = true;
            tabEtiqueta.SelectedPage = tabNavEtiqueta;
        }

        /// <summary>
        /// The background colour and the destination unit both come from arrays indexed by the
        /// combo's selected index, so each array's order must match the combo items. One
        /// destination gets white text on its colour and all others get black. With nothing
        /// selected, only the unit is cleared and the colours stay as they were.
        /// </summary>
        private void cmbDestinoFinal_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbDestinoFinal.SelectedIndex != -1)
            {
                txtNroGuiaEtiqueta.BackColor = arrDestinoColor[cmbDestinoFinal.SelectedIndex];
                txtNroHouseEtiqueta.BackColor = arrDestinoColor[cmbDestinoFinal.SelectedIndex];
                txtDestinatarioEtiqueta.BackColor = arrDestinoColor[cmbDestinoFinal.SelectedIndex];

                txtUnidadDestino.Text = arrUnidadDestino[cmbDestinoFinal.SelectedIndex];

                if (cmbDestinoFinal.Text.TrimStart() == "Isla de la Juventud")
                {
                    txtNroGuiaEtiqueta.ForeColor = Color.White;
                    txtNroHouseEtiqueta.ForeColor = Color.White;
                    txtDestinatarioEtiqueta.ForeColor = Color.White;
                }
                else
                {
                    txtNroGuiaEtiqueta.ForeColor = Color.Black;
                    txtNroHouseEtiqueta.ForeColor = Color.Black;
                    txtDestinatarioEtiqueta.ForeColor = Color.Black;
                }
            }
            else txtUnidadDestino.Text = "";
        }

        private void txtDestinatario_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters such as backspace pass through, so editing keys keep working.
            if (Char.IsControl(e.KeyChar))
            {
                return;
            }

            // Only letters and spaces are kept for the recipient name.
            if (!Char.IsLetter(e.KeyChar) && e.KeyChar != ' ')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Applies the same letters-and-spaces filter as txtDestinatario_KeyPress, for the sender
        /// name.
        /// </summary>
        private void txtRemitente_KeyPress(object sender, KeyPressEventArgs e)
        {

            if (Char.IsControl(e.KeyChar))
            {
                return;
            }

            if (!Char.IsLetter(e.KeyChar) && e.KeyChar != ' ')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Accepts digits, dashes, spaces and commas for the phone number. Control characters pass
        /// so that editing keys still work.
        /// </summary>
        private void txtTelefRemitente_KeyPress(object sender, KeyPressEventArgs e)
        {

            if (Char.IsControl(e.KeyChar))
            {
                return;
            }

            if (!Char.IsDigit(e.KeyChar) && e.KeyChar != '-' && e.KeyChar != ' ')
            {
                if(e.KeyChar != ',')
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Writes the manifest to vPATH plus "Manifiesto.xml": a header taken from the total boxes,
        /// then one HOUSE per manifest row with its twelve columns in grid order. The element names
        /// and the order of columns inside HOUSE must match what CargarManifiestoXML expects. Above
        /// all, UNIDAD_DESTINO must stay last, because reading it is what adds the row. The
        /// modified flag is cleared only after the file is closed and the message shown.
        /// </summary>
        void SalvarManifiestoXML()
        {
            XmlWriter xmlWritter = XmlWriter.Create(vPATH + "Manifiesto.xml");
            xmlWritter.WriteStartDocument();
            xmlWritter.WriteComment("Documneto XML generado por C#.");
            xmlWritter.WriteStartElement("MANIFIESTO");
                xmlWritter.WriteStartElement("ENCABEZAMIENTO");
                    xmlWritter.WriteElementString("FECHA", FechaManifiesto.Text);
                    xmlWritter.WriteElementString("NRO_GUIA", txtNroGuiaManifiesto.Text);
                    xmlWritter.WriteElementString("PESO_TOTAL", txtPesoManifiesto.Text);
                    xmlWritter.WriteElementString("TOTAL_BULTOS", txtBultosManifiesto.Text);
                    // TOTAL_PERSONAS is written, but the loader counts people again from the
                    // passports instead of reading it.
                    xmlWritter.WriteElementString("TOTAL_PERSONAS", txtTotalPersonasManifiesto.Text);
                xmlWritter.WriteEndElement();

                for (int i = 0; i < dgManifiesto.RowCount; i++)
                {
                    xmlWritter.WriteStartElement("HOUSE");
                    xmlWritter.WriteElementString("NRO_HOUSE", dgManifiesto.Rows[i].Cells[0].Value.ToString());
                    xmlWritter.WriteElementString("NATURALEZA", dgManifiesto.Rows[i].Cells[1].Value.ToString());
                    xmlWritter.WriteElementString("PESO", dgManifiesto.Rows[i].Cells[2].Value.ToString());
                    xmlWritter.WriteElementString("BULTOS", dgManifiesto.Rows[i].Cells[3].Value.ToString());
                    xmlWritter.WriteElementString("REMITENTE", dgManifiesto.Rows[i].Cells[4].Value.ToString());
                    xmlWritter.WriteElementString("PASAPORTE", dgManifiesto.Rows[i].Cells[5].Value.ToString());
                    xmlWritter.WriteElementString("DESTINATARIO", dgManifiesto.Rows[i].Cells[6].Value.ToString());
                    xmlWritter.WriteElementString("CARNET_IDENTIDAD", dgManifiesto.Rows[i].Cells[7].Value.ToString());
                    xmlWritter.WriteElementString("TELEFONO", dgManifiesto.Rows[i].Cells[8].Value.ToString());
                    xmlWritter.WriteElementString("DIRECCION", dgManifiesto.Rows[i].Cells[9].Value.ToString());
                    xmlWritter.WriteElementString("IDENTIFICACION", dgManifiesto.Rows[i].Cells[10].Value.ToString());
                    xmlWritter.WriteElementString("UNIDAD_DESTINO", dgManifiesto.Rows[i].Cells[11].Value.ToString());
                xmlWritter.WriteEndElement();
            }
            xmlWritter.WriteEndDocument();
            xmlWritter.Flush();
            xmlWritter.Close();
            MessageBox.Show("Fichero " + vPATH + "Manifiesto.xml salvado exitosamente.", "", MessageBoxButtons.OK);

            vManifiestoModificado = false;
        }
        /// <summary>
        /// Returns true when the passport was already seen. Otherwise it records the passport and
        /// returns false. Each passport therefore reads as new only once, which the callers use to
        /// count distinct people. Calling it twice for the same house would change the count.
        /// </summary>
        bool ExistePasaporte(string vPasaporte)
        {
            for (int i = 0; i < ListaPasaportes.Count; i++)
            {
                if (ListaPasaportes[i] == vPasaporte) return true;
            }
            ListaPasaportes.Add(vPasaporte);
            return false;
        }

        /// <summary>
        /// Reads "Manifiesto.xml" node by node into an empty manifest grid. Element nodes record
        /// which field is next, text nodes store the value, and the UNIDAD_DESTINO text adds the
        /// finished house row. The header totals are taken as written, while the house and person
        /// counts are counted while reading. Any exception closes the reader and keeps whatever
        /// rows were read up to that point.
        /// </summary>
        void CargarManifiestoXML()
        {
            string vNroHouse = "";
            string vNaturaleza = "";
            string vPeso = "";
            string vBultos = "";
            string vRemitente = "";
            string vPasaporte = "";
            string vDestinatario = "";
            string vCarnetIdentidad = "";
            string vTelefono = "";
            string vDireccion = "";
            string vIdentificacion = "";
            string vUnidadDestino = "";
            string vElemento = "";
            double vPesoTotal = 0;
            int vBultosTotal = 0;
            int vPersonasCount = 0;
            int vHousesCount = 0;
            XmlReader xmlFile = null;

            try
            {
                // The grid is cleared before the file is opened, so a missing or unreadable file
                // leaves an empty manifest.
                dgManifiesto.Rows.Clear();

                xmlFile = XmlReader.Create("Manifiesto.xml", null);
                if (xmlFile != null)
                {
                    bool vContinuarLeyendo = true;
                    // Tracks the name of the last element opened and handles its text node. An
                    // empty element has no text node, so each house starts with empty fields.
                    xmlFile.MoveToContent();
                    do
                    {
                        switch (xmlFile.NodeType)
                        {
                            case XmlNodeType.Element:
                                // The root name is skipped. Every other element name, including
                                // ENCABEZAMIENTO and HOUSE, becomes the current field name.
                                if (xmlFile.Name != "MANIFIESTO")
                                    vElemento = xmlFile.Name;
                                if (vElemento == "HOUSE")
                                    vNroHouse = vNaturaleza = vPeso = vBultos = vRemitente = vPasaporte = vDestinatario = vCarnetIdentidad = vTelefono = vDireccion = vIdentificacion = vUnidadDestino = "";
                                // An empty UNIDAD_DESTINO is read as an empty text, so its house
                                // is still added.
                                if (vElemento == "UNIDAD_DESTINO" && xmlFile.IsEmptyElement)
                                    goto case XmlNodeType.Text;
                                break;
                            case XmlNodeType.Text:
                                switch (vElemento)
                                {
                                    case "FECHA":
                                        // A date other than today's asks before loading. Answering
                                        // No stops the loop and deletes the file further down. A
                                        // date equal to today is copied into FechaManifiesto.
                                        if (xmlFile.Value != DateTime.Today.ToString("dd/MM/yyyy"))
                                        {
                                            DialogResult dr = MessageBox.Show("El Manifiesto es de fecha " + xmlFile.Value + ". Desea cargarlo?", "Confirmación", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                            if (dr == DialogResult.No) vContinuarLeyendo = false;
                                        }
                                        else
                                            FechaManifiesto.Text = xmlFile.Value;
                                        break;
                                    case "NRO_GUIA":
                                        txtNroGuia.Text = xmlFile.Value;
                                        // A loaded waybill number is locked, so the houses added
                                        // later stay under the manifest's waybill.
                                        txtNroGuia.Enabled = false;
                                        break;
                                    case "PESO_TOTAL":
                                        txtPesoManifiesto.Text = xmlFile.Value;
                                        break;
                                    case "TOTAL_BULTOS":
                                        txtBultosManifiesto.Text = xmlFile.Value;
                                        break;
                                    case "NRO_HOUSE":
                                        vNroHouse = xmlFile.Value;
                                        break;
                                    case "NATURALEZA":
                                        vNaturaleza = xmlFile.Value;
                                        break;
                                    case "PESO":
                                        vPeso = xmlFile.Value;
                                        vPesoTotal += Convert.ToDouble(vPeso);
                                        break;
                                    case "BULTOS":
                                        vBultos = xmlFile.Value;
                                        vBultosTotal += Convert.ToInt16(vBultos);
                                        break;
                                    case "REMITENTE":
                                        vRemitente = xmlFile.Value;
                                        break;
                                    case "PASAPORTE":
                                        vPasaporte = xmlFile.Value;
                                        // Only the first house for a given passport adds a person.
                                        if(!ExistePasaporte(vPasaporte)) vPersonasCount++;
                                        break;
                                    case "DESTINATARIO":
                                        vDestinatario = xmlFile.Value;
                                        break;
                                    case "CARNET_IDENTIDAD":
                                        vCarnetIdentidad = xmlFile.Value;
                                        break;
                                    case "TELEFONO":
                                        vTelefono = xmlFile.Value;
                                        break;
                                    case "DIRECCION":
                                        vDireccion = xmlFile.Value;
                                        break;
                                    case "IDENTIFICACION":
                                        vIdentificacion = xmlFile.Value;
                                        break;
                                    case "UNIDAD_DESTINO":
                                        vUnidadDestino = xmlFile.Value;
                                        // The row uses the same column order that
                                        // SalvarManifiestoXML writes, so a save followed by a load
                                        // gives back the same grid.
                                        dgManifiesto.Rows.Add(new object[] { vNroHouse, vNaturaleza, vPeso, vBultos, vRemitente, vPasaporte, vDestinatario, vCarnetIdentidad, vTelefono, vDireccion, vIdentificacion, vUnidadDestino });
                                        vHousesCount++;
                                        break;
                                }
                                break;
                        }
                    } while (xmlFile.Read() & vContinuarLeyendo);
                    xmlFile.Dispose();
                    xmlFile.Close();
                    
                    // FECHA sits in the header, so a No answer comes before any HOUSE has been
                    // added.
                    if (vContinuarLeyendo)
                    {
                        txtTotalPersonasManifiesto.Text = vPersonasCount.ToString();
                        txtCantHouseManifiesto.Text = vHousesCount.ToString();
                    }
                    else File.Delete("Manifiesto.xml");
                }
            }
            catch (Exception)
            {
                if (xmlFile != null) xmlFile.Close();
            }
        }

        /// <summary>
        /// Searches manifest column 0 in a straight line and returns -1 when the number is absent.
        /// ActualizarManifiesto uses -1 to tell a new house from an existing one.
        /// </summary>
        int IndiceNroHouse(string vNroHouse)
        {
            for (int i = 0; i < dgManifiesto.RowCount; i++)
            {
                if ((string)dgManifiesto.Rows[i].Cells[0].Value == vNroHouse) return i;
            }
            return -1;
        }

        /// <summary>
        /// Inserts or updates the manifest row for the current house row, found by its key in cell
        /// 4, and keeps the totals in step. A new house adds its weight and packages, one house,
        /// and one person when the passport is new. An existing house swaps its old values for the
        /// new ones. For example, a total of 10 with an old weight of 2.5 and a new weight of 3
        /// gives 10.5. The house and person counts are not changed on an edit.
        /// </summary>
        void ActualizarManifiesto()
        {
            double vPeso = Convert.ToDouble(dgDatosHousesQR.CurrentRow.Cells[3].Value.ToString());
            int vBultos = Convert.ToInt16(dgDatosHousesQR.CurrentRow.Cells[2].Value.ToString());
            int indice = IndiceNroHouse(dgDatosHousesQR.CurrentRow.Cells[4].Value.ToString());
            if(indice == -1) //Nueva house
            {
                dgManifiesto.Rows.Add(new object[] {    dgDatosHousesQR.CurrentRow.Cells[1].Value,
                                                        txtNaturaleza.Text,
                                                        dgDatosHousesQR.CurrentRow.Cells[3].Value,
                                                        dgDatosHousesQR.CurrentRow.Cells[2].Value,
                                                        txtRemitente.Text,
                                                        txtPasaporteRemitente.Text,
                                                        txtDestinatario.Text,
                                                        txtIdentid.Text,
                                                        txtTelefDestinatario.Text,
                                                        txtDirDestinatario.Text,
                                                        cmbHouseCobrado.Text,
                                                        txtUnidadDestino.Text
                                                    });
                txtPesoManifiesto.Text = (Convert.ToDouble(txtPesoManifiesto.Text.ToString()) + vPeso).ToString();
                txtBultosManifiesto.Text = (Convert.ToDouble(txtBultosManifiesto.Text.ToString()) + vBultos).ToString();
                txtCantHouseManifiesto.Text = (Convert.ToInt16(txtCantHouseManifiesto.Text) + 1).ToString();
                if(!ExistePasaporte(txtPasaporteRemitente.Text))txtTotalPersonasManifiesto.Text = (Convert.ToInt16(txtTotalPersonasManifiesto.Text) + 1).ToString();
            }
            else              //Actualizar House existente
            {
                double vPesoAnterior = Convert.ToDouble(dgManifiesto.Rows[indice].Cells[2].Value.ToString());
                int vBultosAnteriores = Convert.ToInt16(dgManifiesto.Rows[indice].Cells[3].Value.ToString());
                // The key follows the edited house number, and column 0 is set to the same number
                // just below, so the next IndiceNroHouse lookup finds this row again.
                dgDatosHousesQR.CurrentRow.Cells[4].Value = txtNroHouseQR.Text;
                
                dgManifiesto.Rows[indice].Cells[0].Value = dgDatosHousesQR.CurrentRow.Cells[1].Value;
                dgManifiesto.Rows[indice].Cells[1].Value = txtNaturaleza.Text;
                dgManifiesto.Rows[indice].Cells[2].Value = dgDatosHousesQR.CurrentRow.Cells[3].Value;
                dgManifiesto.Rows[indice].Cells[3].Value = dgDatosHousesQR.CurrentRow.Cells[2].Value;
                dgManifiesto.Rows[indice].Cells[4].Value = txtRemitente.Text;
                dgManifiesto.Rows[indice].Cells[5].Value = txtPasaporteRemitente.Text;
                dgManifiesto.Rows[indice].Cells[6].Value = txtDestinatario.Text;
                dgManifiesto.Rows[indice].Cells[7].Value = txtIdentid.Text;
                dgManifiesto.Rows[indice].Cells[8].Value = txtTelefDestinatario.Text;
                dgManifiesto.Rows[indice].Cells[9].Value = txtDirDestinatario.Text;
                dgManifiesto.Rows[indice].Cells[10].Value = cmbHouseCobrado.Text;
                dgManifiesto.Rows[indice].Cells[11].Value = txtUnidadDestino.Text;
                txtPesoManifiesto.Text = (Convert.ToDouble(txtPesoManifiesto.Text.ToString()) - vPesoAnterior + vPeso).ToString();
                txtBultosManifiesto.Text = (Convert.ToDouble(txtBultosManifiesto.Text.ToString()) - vBultosAnteriores + vBultos).ToString();
            }
            vManifiestoModificado = true;
        }

        private void btnGenerarQR_Click(object sender, EventArgs e)
        {
            // A red identity number (see txtIdentid_TextChanged) asks first. Yes returns focus to
            // the box, and No generates the code anyway.
            if(txtIdentid.ForeColor == Color.Red)
            {
                DialogResult dr = MessageBox.Show("Nro de Identidad incorrecto. Desea arreglarlo?", "Confirmación", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    txtIdentid.Focus();
                    return;
                }
            }

            // The label button is enabled only once the QR for this text is drawn.
            try
            {
                // If drawing fails, the message below is shown and Current_QR, the image and the
                // label button keep their previous state.
                BarcodeDraw barcode = BarcodeDrawFactory.CodeQr;
                Current_QR = barcode.Draw(labTextoQR.Text, 0, 5);
                ActualizarImagenQR();
                btnMostrarEtiqueta.Enabled = true;
            }
            catch
            {
                MessageBox.Show("Texto demasiado grande", "Error de generación del código", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
