using System;
using System.Globalization;
using System.Windows.Forms;

namespace Calendario
{
    /// <summary>
    /// Diálogo con un calendario para elegir la fecha de un campo FECHA
    /// </summary>
    public class Calendario : Form
    {
        private MonthCalendar calendario = new MonthCalendar();

        /// <summary>
        /// Entra con el texto del campo; sale con la fecha elegida (dd/MM/yyyy) o "-1" si no se eligió
        /// </summary>
        public string Fecha { get; set; }

        public Calendario()
        {
            Text = "Calendario";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = calendario.Size;
            calendario.MaxSelectionCount = 1;
            calendario.DateSelected += new DateRangeEventHandler(calendario_DateSelected);
            Controls.Add(calendario);
        }

        /// <summary>
        /// El calendario se abre en la fecha del campo si lo es, y si no en la de hoy
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            DateTime fecha;
            calendario.SetDate((DateTime.TryParse(Fecha, out fecha)) ? fecha : DateTime.Today);
            Fecha = "-1";
        }

        private void calendario_DateSelected(object sender, DateRangeEventArgs e)
        {
            Fecha = e.Start.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            Close();
        }
    }
}
