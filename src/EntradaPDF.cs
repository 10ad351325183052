using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Controles.Componentes
{
    /// <summary>
    /// Enlace al PDF del registro cuya clave tiene una Entrada. El visor de PDF es el del sistema.
    /// </summary>
    public class EntradaPDF : LinkLabel
    {
        /// <summary>
        /// Devuelve o establece la ruta del PDF, que se muestra como enlace
        /// </summary>
        public string _Valor
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }

        /// <summary>
        /// Abre el PDF en el visor del sistema si el archivo existe
        /// </summary>
        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            if (File.Exists(_Valor)) Process.Start(_Valor);
        }
    }
}
