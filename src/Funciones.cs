using System;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Controles
{
    /// <summary>
    /// Funciones comunes que usan los controles de la librería
    /// </summary>
    public static class Funciones
    {
        /// <summary>
        /// Devuelve la cadena vacía
        /// </summary>
        public static string CadenaVacia()
        {
            return String.Empty;
        }

        /// <summary>
        /// Devuelve el texto en mayúsculas
        /// </summary>
        public static string AMayusculas(string texto)
        {
            return texto.ToUpper();
        }

        /// <summary>
        /// Une los trozos en el orden dado; un trozo nulo cuenta como vacío
        /// </summary>
        public static string Concatenar(params string[] trozos)
        {
            return String.Concat(trozos);
        }

        /// <summary>
        /// Devuelve el número con ceros a la izquierda hasta el número de cifras (5, 2 da "05")
        /// </summary>
        public static string FormatoEntero(int numero, int cifras)
        {
            return numero.ToString(Concatenar("D", Convert.ToString(cifras)));
        }

        #region Pantalla
        public static class Pantalla
        {
            /// <summary>
            /// Un solo ToolTip sirve la ayuda contextual de todos los controles
            /// </summary>
            private static readonly ToolTip ayudaContextual = new ToolTip();

            /// <summary>
            /// Devuelve el icono con ese número, leído de los PNG incrustados en Iconos
            /// </summary>
            public static Image CargaImagen(int indice)
            {
                Stream flujo = Assembly.GetExecutingAssembly().GetManifestResourceStream(Concatenar("Controles.Iconos.", Convert.ToString(indice), ".png"));
                return Image.FromStream(flujo);
            }

            /// <summary>
            /// El texto pasa a ser el ToolTip del control
            /// </summary>
            public static void AsociaAyudaContextual(Control control, string texto)
            {
                ayudaContextual.SetToolTip(control, texto);
            }

            /// <summary>
            /// Muestra un cuadro de mensaje con el texto
            /// </summary>
            public static void MuestraMensaje(string texto)
            {
                MessageBox.Show(texto);
            }
        }
        #endregion

        #region Archivos
        public static class Archivos
        {
            /// <summary>
            /// Carpeta de las imágenes y PDF de los registros (appSettings, clave CarpetaImagenes)
            /// </summary>
            public static string LeeCarpetaImagenes()
            {
                return ConfigurationManager.AppSettings["CarpetaImagenes"];
            }
        }
        #endregion

        #region Valoraciones
        public static class Valoraciones
        {
            /// <summary>
            /// Devuelve el número entero que contiene el texto, o 0 si no contiene ninguno
            /// </summary>
            public static int Valorar(string texto)
            {
                int numero;
                return (Int32.TryParse(texto, out numero)) ? numero : 0;
            }
        }
        #endregion

        #region Fechas
        public static class Fechas
        {
            public static int AnoActual()
            {
                return DateTime.Today.Year;
            }

            /// <summary>
            /// Devuelve la fecha de hoy como dd/MM/yyyy
            /// </summary>
            public static string FechaHoy()
            {
                return DateTime.Today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
        }
        #endregion

        #region Log
        public static class Log
        {
            /// <summary>
            /// Añade una línea con la fecha y hora, el origen y el mensaje a errores.log
            /// </summary>
            public static void InsertarError(string origen, string mensaje)
            {
                File.AppendAllText("errores.log", Concatenar(Convert.ToString(DateTime.Now), " ", origen, ": ", mensaje, Environment.NewLine));
            }
        }
        #endregion
    }
}
