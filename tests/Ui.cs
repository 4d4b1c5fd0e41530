using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using App = Paqueteria.Paqueteria;

namespace PaqueteriaTests
{
    /// <summary>
    /// The real window, started in a working folder of its own, driven through its controls and
    /// handlers as a user would; modal boxes are answered in order from a queue.
    /// </summary>
    public sealed class Ui : IDisposable
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        public static readonly string ConfigFile = Path.Combine(Application.StartupPath, "Config.xml");
        public readonly string Dir;
        public readonly List<string> Messages = new List<string>();
        readonly Queue<object> answers = new Queue<object>();
        readonly Timer timer = new Timer { Interval = 30 };
        public App Form;

        public Ui(string dir = null)
        {
            Dir = dir ?? Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            Environment.CurrentDirectory = Dir;
            App.vAgenteTransitario = App.vPais = App.vConsignatario = App.vDirDestino = "";
            timer.Tick += (s, e) => Answer();
            timer.Start();
        }

        /// <summary>A fresh start with no Config.xml; the configuration dialog gets the folder Dir.</summary>
        public static Ui Fresh()
        {
            File.Delete(ConfigFile);
            Ui ui = new Ui();
            ui.Start(Config(null, ui.Dir));
            ui.Messages.Clear();
            return ui;
        }

        /// <summary>Fills the configuration dialog (null leaves a box as it is) and presses Aceptar.</summary>
        public static Action<Form> Config(string agent, string folder)
        {
            return dialog =>
            {
                if (agent != null) Get<TextBox>(dialog, "txtAgenteTransitario").Text = agent;
                if (folder != null) Get<TextBox>(dialog, "txtDirDestino").Text = folder;
                Get<Button>(dialog, "btnAceptar").PerformClick();
            };
        }

        public void Start(params object[] replies)
        {
            Form = new App();
            Expect(replies);
            Form.Show();
            Application.DoEvents();
        }

        /// <summary>Queues the replies to the next modal boxes: a button's text, a file path for the
        /// save dialog, or an action on the modal form.</summary>
        public void Expect(params object[] replies)
        {
            foreach (object reply in replies) answers.Enqueue(reply);
        }

        void Answer()
        {
            Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != Form && f.Visible);
            if (modal == null) return;
            object reply = answers.Count > 0 ? answers.Dequeue() : "unexpected";
            FieldInfo text = modal.GetType().GetField("msgbox_text", Any);
            if (reply is Action<Form> act)
            {
                Messages.Add(modal.Text);
                act(modal);
            }
            else if (((string)reply).StartsWith("/"))
            {
                All(modal).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = (string)reply;
                All(modal).OfType<Button>().First(b => b.Text == "Save").PerformClick();
            }
            else
            {
                Messages.Add(text != null ? (string)text.GetValue(modal) : modal.Text);
                Button button = All(modal).OfType<Button>().FirstOrDefault(b => b.Text == (string)reply);
                if (button != null) button.PerformClick();
                else modal.Close();
            }
        }

        static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, Any).GetValue(owner);
        }

        public T C<T>(string field) => Get<T>(Form, field);
        public TextBox Box(string field) => C<TextBox>(field);

        /// <summary>A click on a button or a link.</summary>
        public void Click(string field)
        {
            Control control = C<Control>(field);
            Assert.True(control.Visible && control.Enabled, field + " can't be clicked");
            control.Focus();
            if (control is Button button) button.PerformClick();
            else typeof(Control).GetMethod("OnClick", Any).Invoke(control, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>Types text key by key ('\b' is Backspace) at the caret, then leaves the field.</summary>
        public void Type(string field, string keys)
        {
            TextBox box = Box(field);
            foreach (char key in keys)
            {
                KeyPressEventArgs e = new KeyPressEventArgs(key);
                typeof(Control).GetMethod("OnKeyPress", Any).Invoke(box, new object[] { e });
                if (e.Handled) continue;
                int at = box.SelectionStart;
                if (key != '\b') box.Text = box.Text.Insert(at++, key.ToString());
                else if (at > 0) box.Text = box.Text.Remove(--at, 1);
                box.SelectionStart = at;
            }
            Leave(box);
        }

        public void Set(string field, decimal value)
        {
            NumericUpDown number = C<NumericUpDown>(field);
            number.Value = value;
            Leave(number);
        }

        static void Leave(Control control)
        {
            typeof(Control).GetMethod("OnValidated", Any).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>A complete shipment on the data-entry page, then "Validar datos".</summary>
        public void Entry(string guide = "1234567890", string house = "H1", string passport = "P100", decimal weight = 2.5m)
        {
            if (C<Control>("lnkIntroDatos").Enabled) Click("lnkIntroDatos");
            if (!Box("txtNroGuia").ReadOnly) Type("txtNroGuia", guide);
            Type("txtNroHouse", house);
            Type("txtContenido", "Ropa");
            Type("txtNaturaleza", "Textil");
            Set("numPeso", weight);
            Set("numCantBultos", 2);
            Set("numImporte", 25);
            Type("txtMedidaLargo", "40");
            Type("txtMedidaAncho", "30");
            Type("txtMedidaAlto", "20");
            C<ComboBox>("cmbCargaAsegurada").SelectedIndex = 0;
            C<ComboBox>("cmbDestinoFinal").SelectedIndex = 2;
            Type("txtDestinatario", "Juan Perez");
            Type("txtIdentid", "85010112345");
            Type("txtDirDestinatario", "Calle 1");
            Type("txtTelefDestinatario", "75551234");
            if (Box("txtRemitente").Text == "")
            {
                Type("txtRemitente", "Maria Lopez");
                Type("txtDirRemitente", "Av Bolivar");
                Type("txtTelefRemitente", "0212-555");
                Type("txtPasaporteRemitente", passport);
            }
            Click("btnValidarDatosEntrada");
        }

        /// <summary>A complete entry, then the QR data tab with its first house saved, the count of
        /// houses set and the second row selected.</summary>
        public void Houses(int count)
        {
            Entry();
            Click("btnConformarEtiqueta");
            Click("btnActualizaGridQR");
            C<NumericUpDown>("numCantHouses").Value = count;
            Row(1);
        }

        /// <summary>Saves the house in the QR boxes to the houses grid.</summary>
        public void House(string number, decimal packages, decimal weight)
        {
            Box("txtNroHouseQR").Text = number;
            C<NumericUpDown>("numCantBultosQR").Value = packages;
            C<NumericUpDown>("numPesoQR").Value = weight;
            Click("btnActualizaGridQR");
        }

        /// <summary>Selects a row of the houses grid as a click on it would.</summary>
        public void Row(int index)
        {
            DataGridView grid = C<DataGridView>("dgDatosHousesQR");
            grid.Focus();
            grid.CurrentCell = grid.Rows[index].Cells[0];
            typeof(DataGridView).GetMethod("OnSelectionChanged", Any).Invoke(grid, new object[] { EventArgs.Empty });
        }

        /// <summary>The label for the entry's house: QR, preview and export to Dir.</summary>
        public string Label(string house = "H1")
        {
            Click("btnConformarEtiqueta");
            Click("btnActualizaGridQR");
            Click("btnGenerarQR");
            Click("btnMostrarEtiqueta");
            return Export("btnGenerarEtiqueta", "Etiqueta " + house + ".pdf");
        }

        /// <summary>Clicks an export button, answers its save dialog, returns the PDF's text with
        /// single spaces.</summary>
        public string Export(string button, string file)
        {
            string path = Path.Combine(Dir, file);
            Expect(path);
            Click(button);
            return Pdf(path);
        }

        public static string Pdf(string path)
        {
            Process p = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + path + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            string text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
            return System.Text.RegularExpressions.Regex.Replace(text, " +", " ");
        }

        /// <summary>Closes the window without its closing question and starts it again.</summary>
        public void Restart(params object[] replies)
        {
            Form.Dispose();
            App.vAgenteTransitario = App.vPais = App.vConsignatario = App.vDirDestino = "";
            Start(replies);
        }

        public void Dispose()
        {
            timer.Dispose();
            Form?.Dispose();
            Directory.Delete(Dir, true);
        }
    }
}
