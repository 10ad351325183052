/*
 * Drives Entrada through its inner TextBox the way a hosting form would, calling the protected
 * OnKeyPress, OnEnter, OnLeave and OnDoubleClick handlers by reflection instead of sending real
 * input. Helpers build a field inside a form that is never shown, type characters, or enter, write
 * and leave in one step. Modal dialogs opened by the field are answered by a WinForms Timer, whose
 * ticks keep arriving inside the dialog's own message loop while the test is blocked in the call.
 * Only the Intro test shows a window, and it gives that window keyboard focus through libX11.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Controles.Componentes;
using Xunit;

namespace Controles.Tests
{
    /// <summary>
    /// Los trabajos de Entrada tal como los usa un formulario que la aloja, con la cultura es-ES
    /// </summary>
    public class EntradaTests
    {
        /// <summary>
        /// ImagenEditable builds its path from the CarpetaImagenes setting, and the image and PDF
        /// tests expect that setting to name this folder.
        /// </summary>
        private const string Carpeta = "ImagenesPrueba";

        public EntradaTests()
        {
            // xUnit makes a new instance for each test, so every test runs with es-ES on its
            // thread: decimal commas and dd/MM dates.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
        }

        #region Ayudas
        /// <summary>
        /// Crea un campo del tipo dado dentro de un formulario
        /// </summary>
        private static Entrada NuevaEntrada(Entrada.TipoDato tipoDato)
        {
            Form formulario = new Form();
            Entrada entrada = new Entrada();
            entrada._TipoDato = tipoDato;
            formulario.Controls.Add(entrada);
            return entrada;
        }

        private static TextBox Caja(Entrada entrada)
        {
            // Relies on the TextBox being the first child of Entrada; other tests take the title
            // label from Controls[1].
            return (TextBox)entrada.Controls[0];
        }

        /// <summary>
        /// Lanza el evento protegido del control, como lo haría el usuario
        /// </summary>
        private static void Lanza(Control control, string metodo, EventArgs e)
        {
            // The overload is chosen by e's runtime type, so a KeyPressEventArgs selects
            // OnKeyPress(KeyPressEventArgs) and not a handler taking EventArgs.
            control.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Teclea en la caja: lo que el campo no rechaza entra donde está el cursor
        /// </summary>
        private static string Teclea(Entrada entrada, string teclas)
        {
            foreach (char tecla in teclas)
            {
                KeyPressEventArgs e = new KeyPressEventArgs(tecla);
                Lanza(Caja(entrada), "OnKeyPress", e);
                // A character the handler leaves unhandled is inserted at the caret, replacing any
                // selection, as the TextBox would do itself. The inserted character is e.KeyChar
                // after the handler has run, which is how "3.5" typed into a REAL field ends up as
                // "3,5".
                if (!e.Handled) Caja(entrada).SelectedText = Convert.ToString(e.KeyChar);
            }
            return Caja(entrada).Text;
        }

        /// <summary>
        /// Entra en la caja, escribe el texto y sale de ella; devuelve el valor que queda
        /// </summary>
        private static string Sale(Entrada entrada, string texto)
        {
            Lanza(Caja(entrada), "OnEnter", EventArgs.Empty);
            // The text changes between entering and leaving, so the field sees the new value only
            // in OnLeave, where the later tests expect formatting, date completion and the change
            // events.
            Caja(entrada).Text = texto;
            Lanza(Caja(entrada), "OnLeave", EventArgs.Empty);
            return entrada._Valor;
        }

        /// <summary>
        /// Un Timer que atiende el primer formulario modal que se abra
        /// </summary>
        private static void Atiende(Action<Form> respuesta)
        {
            // Polls every 100 ms and stops at the first modal form it finds, so each call answers
            // exactly one dialog. It must be started before the call that opens the dialog,
            // because that call does not return until the dialog closes.
            System.Windows.Forms.Timer reloj = new System.Windows.Forms.Timer();
            reloj.Interval = 100;
            reloj.Tick += delegate
            {
                Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (modal == null) return;
                reloj.Stop();
                respuesta(modal);
            };
            reloj.Start();
        }

        /// <summary>
        /// These imports need libX11.so.6 on the machine and a running X display when called; only
        /// the Intro test calls them.
        /// </summary>
        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr nombre);

        [DllImport("libX11.so.6")]
        private static extern int XSetInputFocus(IntPtr pantalla, IntPtr ventana, int revertir, IntPtr momento);

        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr pantalla);

        /// <summary>
        /// Da el foco del teclado de X a la ventana, como haría un gestor de ventanas
        /// </summary>
        private static void DaFocoX(Form formulario)
        {
            // Opens the default display, moves input focus to the form's Handle used as the X
            // window, and closes the connection again.
            IntPtr pantalla = XOpenDisplay(IntPtr.Zero);
            XSetInputFocus(pantalla, formulario.Handle, 2, IntPtr.Zero);
            XCloseDisplay(pantalla);
        }
        #endregion

        [Fact]
        public void TecleoSegunTipoDeDato()
        {
            // Only digits survive: "1a-2," gives "12".
            Assert.Equal("12", Teclea(NuevaEntrada(Entrada.TipoDato.ENTERO), "1a-2,"));
            // The minus is moved in front of the digits and accepted once: "5-2-x," gives "-52".
            Assert.Equal("-52", Teclea(NuevaEntrada(Entrada.TipoDato.ENTERONEGATIVO), "5-2-x,"));
            // The point becomes the culture's comma; letters and, without _RealNegativo, the minus
            // are dropped.
            Assert.Equal("3,5", Teclea(NuevaEntrada(Entrada.TipoDato.REAL), "3.5a-"));
            Assert.Equal("3,5", Teclea(NuevaEntrada(Entrada.TipoDato.MONEDA), "3,x5"));
            Entrada realNegativo = NuevaEntrada(Entrada.TipoDato.REAL);
            realNegativo._RealNegativo = true;
            // With _RealNegativo the minus goes to the front once: "3-.5-" gives "-3,5".
            Assert.Equal("-3,5", Teclea(realNegativo, "3-.5-"));
            Assert.Equal("12/03", Teclea(NuevaEntrada(Entrada.TipoDato.FECHA), "12/a03-"));
            // TEXTO filters nothing.
            Assert.Equal("a-.,/", Teclea(NuevaEntrada(Entrada.TipoDato.TEXTO), "a-.,/"));
        }

        [Fact]
        public void IntroEnUnaLineaAvanzaComoTabulador()
        {
            Form formulario = new Form();
            Entrada primera = new Entrada();
            // The second field is added after the first and placed lower, so it comes next in tab
            // order.
            Entrada segunda = new Entrada();
            segunda.Top = 50;
            formulario.Controls.Add(primera);
            formulario.Controls.Add(segunda);
            // Created outside the tick so its Handled flag can still be asserted once the run has
            // ended.
            KeyPressEventArgs e = new KeyPressEventArgs('\r');
            bool avanza = false;
            int esperas = 0;
            System.Windows.Forms.Timer reloj = new System.Windows.Forms.Timer();
            reloj.Interval = 100;
            reloj.Tick += delegate
            {
                // Se espera a que el formulario tenga el foco antes de pulsar Intro en la primera caja
                if (Form.ActiveForm != formulario && esperas++ < 20) return;
                // Intro is sent only while the first box has focus, and only until a handler marks
                // it handled, so it is not sent twice.
                if (Caja(primera).Focused && !e.Handled) Lanza(Caja(primera), "OnKeyPress", e);
                avanza = Caja(segunda).Focused;
                // Closing the form ends Application.Run; the esperas limit ends the run after
                // about forty ticks, so the test cannot hang if focus never moves.
                if (avanza || esperas++ > 40) formulario.Close();
            };
            // Shown fires once the window exists and is visible, so its Handle can be passed to X.
            formulario.Shown += delegate
            {
                DaFocoX(formulario);
                reloj.Start();
            };
            Application.Run(formulario);
            reloj.Stop();
            Assert.True(e.Handled);
            Assert.True(avanza);

            // In a multiline MEMO, Intro must stay unhandled so the TextBox inserts a line break
            // instead of moving on.
            Entrada memo = NuevaEntrada(Entrada.TipoDato.MEMO);
            memo._Multilinea = true;
            e = new KeyPressEventArgs('\r');
            Lanza(Caja(memo), "OnKeyPress", e);
            Assert.False(e.Handled);
        }

        [Fact]
        public void ValorSegunTipoDeDato()
        {
            Entrada moneda = NuevaEntrada(Entrada.TipoDato.MONEDA);
            moneda._Decimales = 2;
            moneda._Valor = "3,5";
            // Setting the value formats it at once to _Decimales places: "3,5" becomes "3,50".
            Assert.Equal("3,50", moneda._Valor);
            moneda._Valor = "3";
            Assert.Equal("3,00", moneda._Valor);

            Entrada fecha = NuevaEntrada(Entrada.TipoDato.FECHA);
            // A full date-and-time string keeps only the date part.
            fecha._Valor = "01/02/2020 0:00:00";
            Assert.Equal("01/02/2020", fecha._Valor);

            Entrada codigo = NuevaEntrada(Entrada.TipoDato.ENTERO);
            codigo._Pdf = new EntradaPDF();
            codigo._Valor = "7";
            // The PDF path is the folder, a backslash, the value and ".pdf"; ImagenEditable joins
            // its path with "/".
            Assert.Equal(Carpeta + "\\7.pdf", codigo._Pdf._Valor);
        }

        [Fact]
        public void SalirCompletaLasFechasParciales()
        {
            // Partial dates are completed with the current month and year, so the expected values
            // are built from them.
            string mes = DateTime.Now.ToString("MM");
            string ano = DateTime.Now.ToString("yyyy");
            Dictionary<string, string> casos = new Dictionary<string, string>
            {
                { "5", "05/" + mes + "/" + ano },
                { "12", "12/" + mes + "/" + ano },
                { "1203", "12/03/" + ano },
                { "12/03", "12/03/" + ano },
                { "120324", "12/03/2024" },
                { "12032024", "12/03/2024" },
                { "12-03-2024", "12/03/2024" },
                { "", "" },
            };
            foreach (KeyValuePair<string, string> caso in casos)
            {
                // A fresh field per case, so one completion cannot affect the next. "120324" shows
                // a two-digit year read as 2024, and dashes are turned into slashes.
                Assert.Equal(caso.Value, Sale(NuevaEntrada(Entrada.TipoDato.FECHA), caso.Key));
            }
        }

        [Fact]
        public void SalirConFechaImposibleAvisaRegistraYVacia()
        {
            // Deleted first so the Contains check below sees only this test's entry.
            File.Delete("errores.log");
            string mensaje = null;
            // Registered before Sale because the warning opens inside OnLeave and blocks until it
            // is closed.
            Atiende(delegate (Form aviso)
            {
                // The message text is read from the dialog's private string fields, taking the
                // first one that starts with "El formato".
                mensaje = aviso.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Select(campo => campo.GetValue(aviso) as string).FirstOrDefault(texto => texto != null && texto.StartsWith("El formato"));
                aviso.Close();
            });
            // 31 February cannot exist, so the field is emptied, warns, and logs an entry whose
            // origin is Entrada.Caja_Leave.
            Assert.Equal("", Sale(NuevaEntrada(Entrada.TipoDato.FECHA), "31/02/2024"));
            Assert.Equal("El formato de fecha no es el correcto (dd/mm/aaaa)", mensaje);
            Assert.Contains("Entrada.Caja_Leave", File.ReadAllText("errores.log"));

            Entrada medieval = NuevaEntrada(Entrada.TipoDato.FECHA);
            medieval._EsFechaMedieval = true;
            // With _EsFechaMedieval the text is kept as typed, even an impossible date in the year
            // 1000.
            Assert.Equal("31/02/1000", Sale(medieval, "31/02/1000"));
        }

        [Fact]
        public void SalirRedondeaYCorrigeNumeros()
        {
            Entrada real = NuevaEntrada(Entrada.TipoDato.REAL);
            real._Decimales = 2;
            // Leaving rounds to two places: 3,456 gives 3,46, while 3,5 and 3 are padded to 3,50
            // and 3,00.
            Assert.Equal("3,46", Sale(real, "3,456"));
            Assert.Equal("3,50", Sale(real, "3,5"));
            Assert.Equal("3,00", Sale(real, "3"));

            Entrada negativo = NuevaEntrada(Entrada.TipoDato.ENTERONEGATIVO);
            // A lone minus is not a number and becomes "0"; once a default is set, an empty field
            // takes "7" instead.
            Assert.Equal("0", Sale(negativo, "-"));
            negativo._ValorPorDefecto = "7";
            Assert.Equal("7", Sale(negativo, ""));
        }

        [Fact]
        public void SalirLanzaLosEventosSegunElCambio()
        {
            Entrada entrada = NuevaEntrada(Entrada.TipoDato.TEXTO);
            List<string> eventos = new List<string>();
            entrada.__AlSalirConCambio += delegate { eventos.Add("__AlSalirConCambio"); };
            entrada.__AlSalir += delegate { eventos.Add("__AlSalir"); };
            Sale(entrada, "hola");
            // A new text raises __AlSalirConCambio before __AlSalir; leaving again with the same
            // text raises only __AlSalir.
            Assert.Equal(new[] { "__AlSalirConCambio", "__AlSalir" }, eventos);
            eventos.Clear();
            Sale(entrada, "hola");
            Assert.Equal(new[] { "__AlSalir" }, eventos);
        }

        [Fact]
        public void CampoClaveMuestraSusImagenes()
        {
            Directory.CreateDirectory(Carpeta);
            using (Bitmap imagen = new Bitmap(4, 4))
            {
                // A 4 by 4 JPEG named after key 7, so that loading key 7 finds an image file.
                imagen.Save(Path.Combine(Carpeta, "7.jpg"), ImageFormat.Jpeg);
            }
            Entrada codigo = NuevaEntrada(Entrada.TipoDato.ENTERO);
            codigo._CampoClave = true;
            codigo._Imagen1 = new ImagenEditable();
            codigo._Imagen2 = new ImagenEditable();
            int cargas = 0;
            codigo.__DespuesDeCargar += delegate { cargas++; };

            codigo._Valor = "7";
            Assert.NotNull(codigo._Imagen1.Image);
            Assert.NotNull(codigo._Imagen2.Image);
            codigo._Valor = "0";
            // A value of 0 leaves both images as they were.
            Assert.NotNull(codigo._Imagen1.Image);
            codigo._Valor = "8";
            // Key 8 has no file, so the image is cleared.
            Assert.Null(codigo._Imagen1.Image);
            // __DespuesDeCargar fires on each of the three assignments, including "0".
            Assert.Equal(3, cargas);
        }

        [Fact]
        public void CalendarioEligeOConservaLaFecha()
        {
            Entrada fecha = NuevaEntrada(Entrada.TipoDato.FECHA);
            fecha._Valor = "12/03/2024";
            DateTime abierta = DateTime.MinValue;
            Atiende(delegate (Form calendario)
            {
                MonthCalendar mes = calendario.Controls.OfType<MonthCalendar>().Single();
                abierta = mes.SelectionStart;
                DateTime elegida = new DateTime(2024, 3, 20);
                // Raising DateSelected makes the dialog store 20/03/2024 and close itself.
                Lanza(mes, "OnDateSelected", new DateRangeEventArgs(elegida, elegida));
            });
            // The double click opens the calendar modally, and the call returns only after the
            // Timer handler has closed it.
            Lanza(Caja(fecha), "OnDoubleClick", EventArgs.Empty);
            // The calendar opened on the date already in the field.
            Assert.Equal(new DateTime(2024, 3, 12), abierta);
            Assert.Equal("20/03/2024", fecha._Valor);

            // Closing without choosing leaves the dialog's Fecha at "-1", and the field must keep
            // its earlier date.
            Atiende(delegate (Form calendario) { calendario.Close(); });
            Lanza(Caja(fecha), "OnDoubleClick", EventArgs.Empty);
            Assert.Equal("20/03/2024", fecha._Valor);
        }

        [Fact]
        public void MenuDeLaCaja()
        {
            Entrada entrada = NuevaEntrada(Entrada.TipoDato.FECHA);
            ToolStripItemCollection opciones = Caja(entrada).ContextMenuStrip.Items;
            // Every menu item carries an icon.
            Assert.All(opciones.Cast<ToolStripItem>(), opcion => Assert.NotNull(opcion.Image));

            // The first item writes today's date and the second clears the field; on a TEXTO field
            // the third item turns the text to upper case.
            opciones[0].PerformClick();
            Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), entrada._Valor);
            opciones[1].PerformClick();
            Assert.Equal("", entrada._Valor);

            Entrada texto = NuevaEntrada(Entrada.TipoDato.TEXTO);
            texto._Valor = "hola";
            Caja(texto).ContextMenuStrip.Items[2].PerformClick();
            Assert.Equal("HOLA", texto._Valor);
        }

        [Fact]
        public void AparienciaSegunPropiedades()
        {
            Entrada entrada = NuevaEntrada(Entrada.TipoDato.TEXTO);
            entrada._Columna = "saldo";
            // Until a title is set, it is the column in upper case followed by a colon.
            Assert.Equal("SALDO:", entrada._Titulo);
            entrada._Titulo = "Saldo actual";
            entrada._Columna = "importe";
            // Once _Titulo is set, changing the column no longer changes the label, which shows
            // the title in upper case.
            Assert.Equal("SALDO ACTUAL", entrada.Controls[1].Text);

            entrada._Mayusculas = true;
            Assert.Equal(CharacterCasing.Upper, Caja(entrada).CharacterCasing);
            // The casing set last wins.
            entrada._Minusculas = true;
            Assert.Equal(CharacterCasing.Lower, Caja(entrada).CharacterCasing);
            entrada._EsPassword = true;
            Assert.Equal('*', Caja(entrada).PasswordChar);
            entrada._MaxCaracteres = 5;
            Assert.Equal(5, Caja(entrada).MaxLength);
            entrada._Enabled = false;
            Assert.False(Caja(entrada).Enabled);
            entrada._AyudaContextual = "Nombre del cliente";
            // The single shared ToolTip is private, so it is fetched by reflection.
            ToolTip ayuda = (ToolTip)typeof(Funciones.Pantalla).GetField("ayudaContextual", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.Equal("Nombre del cliente", ayuda.GetToolTip(Caja(entrada)));

            entrada._Ancho = 200;
            Assert.Equal(200, Caja(entrada).Width);
            entrada.Height = 100;
            // A single-line field forces its height to 36.
            Assert.Equal(36, entrada.Height);
            entrada._Multilinea = true;
            entrada.Height = 100;
            // With multiline on, a height of 100 leaves 84 for the box, 16 less than the field.
            Assert.Equal(84, Caja(entrada).Height);

            Entrada clave = NuevaEntrada(Entrada.TipoDato.ENTERO);
            clave._CampoClave = true;
            Assert.Equal(Color.Yellow, Caja(clave).BackColor);
            Assert.True(Caja(clave).Font.Bold);
        }

        [Fact]
        public void ColoresMientrasSeEdita()
        {
            Entrada entrada = NuevaEntrada(Entrada.TipoDato.TEXTO);
            entrada._Obligatorio = true;
            Assert.Equal(Color.LightYellow, Caja(entrada).BackColor);
            Lanza(entrada, "OnEnter", EventArgs.Empty);
            // Both the field and its box are entered, as focus would enter both; while editing,
            // the box turns light gray and the title red.
            Lanza(Caja(entrada), "OnEnter", EventArgs.Empty);
            Assert.Equal(Color.LightGray, Caja(entrada).BackColor);
            Assert.Equal(Color.Red, entrada.Controls[1].ForeColor);
            Lanza(Caja(entrada), "OnLeave", EventArgs.Empty);
            Lanza(entrada, "OnLeave", EventArgs.Empty);
            Assert.Equal(Color.LightYellow, Caja(entrada).BackColor);
            // On leaving, the mandatory light yellow and the navy title come back.
            Assert.Equal(Color.Navy, entrada.Controls[1].ForeColor);

            Entrada clave = NuevaEntrada(Entrada.TipoDato.ENTERO);
            clave._CampoClave = true;
            Lanza(Caja(clave), "OnEnter", EventArgs.Empty);
            // A key field stays yellow even while it is being edited.
            Assert.Equal(Color.Yellow, Caja(clave).BackColor);
        }

        [Fact]
        public void DisenadorAgrupaLasPropiedades()
        {
            DesignSurface superficie = new DesignSurface(typeof(Form));
            IDesignerHost anfitrion = (IDesignerHost)superficie.GetService(typeof(IDesignerHost));
            // Creating the component through the host attaches its designer, as when a field is
            // dropped on a form in the designer.
            Entrada entrada = (Entrada)anfitrion.CreateComponent(typeof(Entrada));
            Entrada.ControlDesigner disenador = Assert.IsType<Entrada.ControlDesigner>(anfitrion.GetDesigner(entrada));
            DesignerActionList lista = disenador.ActionLists[0];
            DesignerActionItemCollection elementos = lista.GetSortedActionItems();

            string[] cabeceras = elementos.OfType<DesignerActionHeaderItem>().Select(c => c.DisplayName).ToArray();
            Assert.Equal(new[] { "Apariencia", "Datos", "Otros datos", "Enlace" }, cabeceras);
            foreach (DesignerActionPropertyItem propiedad in elementos.OfType<DesignerActionPropertyItem>())
            {
                Assert.Contains(propiedad.Category, cabeceras);
                Assert.NotNull(TypeDescriptor.GetProperties(entrada)[propiedad.MemberName]);
                // Each smart-tag property must exist on Entrada under a known category, and the
                // action list's property of the same name must return the field's value.
                Assert.Equal(TypeDescriptor.GetProperties(entrada)[propiedad.MemberName].GetValue(entrada), lista.GetType().GetProperty(propiedad.MemberName).GetValue(lista));
            }
            Assert.Equal(17, elementos.OfType<DesignerActionPropertyItem>().Count());
            // Header items are text items too, so they are excluded to leave only the position and
            // size lines.
            Assert.Equal(new[] { "Posición: " + entrada.Location, "Tamaño: " + entrada.Size }, elementos.OfType<DesignerActionTextItem>().Except(elementos.OfType<DesignerActionHeaderItem>()).Select(t => t.DisplayName));
        }
    }
}
