/*
 * Builds a demo window with one Entrada field per data type, stacked at x 10 with their vertical
 * offsets passed in, and an image box and PDF link placed to the right. The code field is linked
 * to both and marked as the key field. Every field is created through NuevaEntrada, which attaches
 * a handler that prints the column and value to the console. The culture is set before any control
 * is created so the fields read decimal commas and day-first dates.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Controles.Componentes;

namespace Ejemplo
{
    /// <summary>
    /// Programa de ejemplo: un formulario con un campo Entrada de cada tipo
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // El control espera comas decimales y fechas dd/mm/aaaa
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
            Application.EnableVisualStyles();

            Form formulario = new Form();
            formulario.Text = "Ejemplo";
            formulario.ClientSize = new Size(340, 330);

            // The image box and PDF link are only referenced by the code field; they still have to
            // be added to the form separately, further down, to appear.
            ImagenEditable imagen = new ImagenEditable();
            imagen.SetBounds(200, 10, 120, 120);
            imagen.SizeMode = PictureBoxSizeMode.Zoom;
            EntradaPDF pdf = new EntradaPDF();
            pdf.SetBounds(200, 140, 130, 40);

            Entrada codigo = NuevaEntrada(formulario, "CODIGO", Entrada.TipoDato.ENTERO, 10);
            // The tests expect a key field to be drawn yellow and bold, and each new value to
            // reload its linked images.
            codigo._CampoClave = true;
            codigo._Imagen1 = imagen;
            codigo._Pdf = pdf;

            Entrada nombre = NuevaEntrada(formulario, "NOMBRE", Entrada.TipoDato.TEXTO, 50);
            nombre._Mayusculas = true;
            nombre._Obligatorio = true;
            nombre._AyudaContextual = "Nombre del cliente";
            nombre._Ancho = 180;

            Entrada saldo = NuevaEntrada(formulario, "SALDO", Entrada.TipoDato.MONEDA, 90);
            saldo._Decimales = 2;

            Entrada ajuste = NuevaEntrada(formulario, "AJUSTE", Entrada.TipoDato.ENTERONEGATIVO, 130);
            // The tests expect a negative-integer field left empty to take its default value.
            ajuste._ValorPorDefecto = "0";

            // The field is not kept in a variable; after creation only its console handler refers
            // to it.
            NuevaEntrada(formulario, "ALTA", Entrada.TipoDato.FECHA, 170);

            Entrada notas = NuevaEntrada(formulario, "NOTAS", Entrada.TipoDato.MEMO, 210);
            notas._Multilinea = true;
            // The size is set after _Multilinea because the tests show a single-line field forcing
            // its height back to 36.
            notas.Size = new Size(320, 100);

            formulario.Controls.Add(imagen);
            formulario.Controls.Add(pdf);
            Application.Run(formulario);
        }

        /// <summary>
        /// Crea un campo en el formulario que escribe en consola su valor al salir con cambio
        /// </summary>
        static Entrada NuevaEntrada(Form formulario, string columna, Entrada.TipoDato tipoDato, int arriba)
        {
            Entrada entrada = new Entrada();
            entrada._Columna = columna;
            entrada._TipoDato = tipoDato;
            entrada.Location = new Point(10, arriba);
            // The anonymous method captures columna and entrada, so it reads _Valor as it stands
            // when the event fires.
            entrada.__AlSalirConCambio += delegate
            {
                Console.WriteLine(columna + ": " + entrada._Valor);
            };
            formulario.Controls.Add(entrada);
            return entrada;
        }
    }
}
