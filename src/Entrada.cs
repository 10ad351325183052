/*
 * Defines a labelled input field: a user control that pairs a caption Label with a TextBox and
 * shapes what can be typed and stored according to the data kind chosen through _TipoDato. Values
 * go in through the _Valor setter, which rounds and pads numbers to _Decimales and strips time
 * parts from dates, and come out through its getter. While the box has focus, Caja_KeyPress
 * filters keys. On leaving, Caja_Leave normalizes dates and numbers, then compares the result with
 * the snapshot taken by Caja_Enter to decide which exit events to raise. Several setters share the
 * box's colour, casing, maximum length and the control's width, so the last assignment wins, and
 * Entrada_Resize keeps box and caption as wide as the control. The nested ControlActionList and
 * ControlDesigner expose a subset of the properties on the design-time smart tag panel.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Reflection;
using System.Text;
using System.Drawing;
using System.Windows.Forms.Design;

namespace Controles.Componentes
{
    [ToolboxBitmap(typeof(TextBox))]

    [Designer(typeof(Entrada.ControlDesigner))]
    public sealed partial class Entrada : UserControl
    {
        /// <summary>
        /// Backing flag for _Mayusculas; it only records the request, while the casing actually
        /// applied lives in Caja.CharacterCasing, which _Minusculas also writes.
        /// </summary>
        private bool mayusculas = false;
        private bool minusculas = false;
        private bool password = false;
        private bool multilinea = false;
        /// <summary>
        /// Backing flag for _CampoClave; Caja_TextChanged and the _Obligatorio setter read it
        /// directly, and setting it true also changes colour, font and width.
        /// </summary>
        private bool campoClave = false;
        private string columna;
        private bool obligatorio;
        /// <summary>
        /// Last width given to _Ancho; the control's real Width can differ when _TipoDato or
        /// _CampoClave set their own width afterwards.
        /// </summary>
        private int ancho = 0;
        /// <summary>
        /// Only stored and returned by _ColorFondoTabla; nothing else in this class reads it.
        /// </summary>
        private Color _colorFondoTabla;
        /// <summary>
        /// Text of the box when it last gained focus, set by Caja_Enter and compared in Caja_Leave
        /// to decide whether __AlSalirConCambio is raised.
        /// </summary>
        private string valorInicial;
        /// <summary>
        /// When true, Caja_Leave still expands date shortcuts but skips the DateTime.Parse round
        /// trip, so day and month combinations that no calendar date has are kept.
        /// </summary>
        private bool esFechaMedieval = false;

        /// <summary>
        /// Data kinds that drive key filtering in Caja_KeyPress, layout in the _TipoDato setter and
        /// formatting in _Valor and Caja_Leave; MEMO and TEXTO get no special handling in any of
        /// these switches.
        /// </summary>
        public enum TipoDato
        {
            ENTERO, ENTERONEGATIVO, REAL, TEXTO, FECHA, MONEDA, MEMO 
        };
        /// <summary>
        /// Stored only through _Tipo; nothing in this class branches on it.
        /// </summary>
        public enum Tipo
        {
            MAESTRO, DETALLE 
        };

        /// <summary>
        /// Backing field for _TipoDato. It has no initializer, so it starts as ENTERO, the enum's
        /// first member, and the constructor's FECHA test therefore sees ENTERO.
        /// </summary>
        [Category("_FenveVan"),
        DefaultValue(TipoDato.TEXTO),
        Description("Devuelve o establece el tipo de datos a introducir")]
        TipoDato tipoDato;

        [Category("_FenveVan"),
        DefaultValue(Tipo.MAESTRO),
        Description("Devuelve o establece si pertenece a registros del MAESTRO o del DETALLE")]
        Tipo tipo = Tipo.MAESTRO;

        /// <summary>
        /// Linked PDF control whose _Valor the _Valor setter rewrites as a file path built from the
        /// image folder and the new value.
        /// </summary>
        [Category("_FenveVan"),
        DefaultValue(""),
        Description("Devuelve o establece el control de tipo pdf asociado al campo entrada (deberá ser índice)")]
        EntradaPDF pdf;

        #region Eventos
        /// <summary>
        /// Raised from Caja_TextChanged after every change of the box text, including changes made
        /// by the _Valor setter and by the date clean-up in the _Valor getter.
        /// </summary>
        public event EventHandler __DespuesDeCargar;

        /// <summary>
        /// All three raisers are called with null, so handlers of these events must not dereference
        /// their EventArgs.
        /// </summary>
        private void LanzaDespuesDeCargar(EventArgs e)
        {
            if (__DespuesDeCargar != null)
                __DespuesDeCargar(this, e);
        }

        /// <summary>
        /// Raised by Caja_Leave on every exit from the box, after __AlSalirConCambio when the value
        /// changed.
        /// </summary>
        public event EventHandler __AlSalir;

        private void LanzaAlSalir(EventArgs e)
        {
            if (__AlSalir != null)
                __AlSalir(this, e);
        }

        /// <summary>
        /// Raised by Caja_Leave only when the normalized value differs from valorInicial, and
        /// always before __AlSalir.
        /// </summary>
        public event EventHandler __AlSalirConCambio;

        private void LanzaSalidaConCambio(EventArgs e)
        {
            if (__AlSalirConCambio != null)
                __AlSalirConCambio(this, e);
        }


        #endregion

        public Entrada()
        {
            InitializeComponent();

            // Clears the control's own menu; Caja keeps contextMenuStrip1 from
            // InitializeComponent, so the menu still opens over the box itself.
            ContextMenuStrip = null;
            // Mono da a cada TextBox un menú propio que taparía el de la caja
            Caja.ContextMenu = null;

            // frases del menu de contexto del calendario
            if (tipoDato == TipoDato.FECHA)
            {
                // tipoDato is still ENTERO at this point, so this assignment does not run from the
                // constructor; the _TipoDato setter attaches the menu once FECHA is assigned.
                ContextMenuStrip = contextMenuStrip1;
            }
            // Icons are loaded once per instance, for the today's date, clear and upper-case
            // entries in that order.
            introduceToolStripMenuItem.Image = Funciones.Pantalla.CargaImagen(148);
            vaciarCampoToolStripMenuItem.Image = Funciones.Pantalla.CargaImagen(328);
            pasarAMayúsculasToolStripMenuItem.Image = Funciones.Pantalla.CargaImagen(497);

        }

        #region Propiedades

        /// <summary>
        /// _TablaDerecha, _TablaIzquierda, _TablaCentrado, _TablaNegrita, _TablaVisible and
        /// _TablaAncho are plain stored values; no method in this class reads them.
        /// </summary>
        public bool _TablaDerecha{ get; set; }
        public bool _TablaIzquierda { get; set; }

        /// <summary>
        /// Direct alias of the whole control's BackColor, the area behind the caption and the box.
        /// </summary>
        [Category("_FenveVan")]
        public Color _ColorFondo
        {
            get
            {
                return BackColor;
            }
            set
            {
                BackColor = value;
            }
        }

        /// <summary>
        /// Both directions pass through Funciones.AMayusculas, so a read returns the stored label
        /// text passed through it again. The _Columna setter fills the title only while this getter
        /// returns empty text.
        /// </summary>
        [Category("_FenveVan"), DefaultValue(""), Description("Devuelve o establece el título de la etiqueta")]
        public string _Titulo
        {
            get
            {
                return (Funciones.AMayusculas(etiqueta.Text));
            }
            set
            {
                etiqueta.Text = Funciones.AMayusculas(value);
            }
        }

        public Color _ColorFondoTabla
        {
            get { return _colorFondoTabla; }
            set { _colorFondoTabla = value; }
        }

        public bool _TablaCentrado { get; set; }

        public bool _TablaNegrita { get; set; }

        /// <summary>
        /// Refreshed by Caja_TextChanged for key fields only; a null image is skipped.
        /// </summary>
        public ImagenEditable _Imagen1 { get; set; }
        public ImagenEditable _Imagen2 { get; set; }

        [Category("_FenveVan"),
        DefaultValue(false),
        Description("Mediante este tipo de fecha no se realiza la validación completa de fechas. Por ejemplo, se permite un 31/02/1000")]
        public bool _EsFechaMedieval
        {
            get { return esFechaMedieval; }
            set { esFechaMedieval = value; }
        }

        /// <summary>
        /// Read only by Caja_Leave, for ENTERONEGATIVO fields left empty; null leaves the field
        /// empty.
        /// </summary>
        [Category("_FenveVan"),
        DefaultValue(""),
        Description("Devuelve o establece el valor por defecto del campo")]
        public string _ValorPorDefecto { get; set; }

        [Category("_FenveVan")]
        public bool _TablaVisible { get; set; }

        /// <summary>
        /// Lets REAL and MONEDA fields accept '-' in Caja_KeyPress, where it is added once as a
        /// prefix.
        /// </summary>
        [Category("_FenveVan")]
        public bool _RealNegativo { get; set; }

        [Category("_FenveVan")]
        public int _TablaAncho { get; set; }

        public EntradaPDF _Pdf
        {
            get { return pdf; }
            set { pdf = value; }
        }

        /// <summary>
        /// Exposes the focus-time snapshot; assigning it changes what Caja_Leave counts as a
        /// change, until the next Caja_Enter overwrites it.
        /// </summary>
        public string _ValorInicial
        {
            get { return valorInicial; }
            set { valorInicial = value; }
        }

        [Category("_FenveVan"),
        DefaultValue(""),
        Description("Devuelve o establece el valor del campo")]
        public String _Valor
        {
            get
            {
                // For dates, reading has a side effect: it rewrites Caja.Text, so a read can raise
                // TextChanged and with it __DespuesDeCargar when the text actually changes.
                if (_TipoDato == TipoDato.FECHA)
                {
                    // "00:00:00" is removed before "0:00:00", because in the reverse order
                    // "00:00:00" would leave a stray "0". Trace: "dd/mm/yyyy 0:00:00" passes the
                    // first Replace unchanged, the second leaves "dd/mm/yyyy " with 11 characters,
                    // and the cut to 10 drops the trailing space.
                    Caja.Text = Caja.Text.Replace("00:00:00", Funciones.CadenaVacia());
                    Caja.Text = Caja.Text.Replace("0:00:00", Funciones.CadenaVacia());
                    if (Caja.Text.Length > 10) Caja.Text = Caja.Text.Substring(0, 10);
                }
                return (Caja.Text);
            }
            set
            {
                switch (_TipoDato)
                {
                    case TipoDato.REAL:
                    case TipoDato.MONEDA:
                        // Null or empty text skips formatting and is written to the box as is.
                        if (value != null && value != Funciones.CadenaVacia())
                        {
                            string texto = Convert.ToString(Math.Round(Convert.ToDouble(value), _Decimales));
                            // The padding looks for ',' as the decimal separator, which matches
                            // text where the current culture writes a comma. Example with
                            // _Decimales 2: "3,5" rounds to "3,5", Pos = 1 + 2 + 1 = 4 against a
                            // length of 3, so one "0" is appended and the result is "3,50".
                            if (texto.IndexOf(',') >= 0)
                            {
                                int Pos = texto.IndexOf(',') + _Decimales + 1;
                                if (texto.Length < Pos)
                                {
                                    int cuantos = Pos - texto.Length;
                                    for (int i = 0; i < cuantos; i++)
                                    {
                                        texto = Funciones.Concatenar(texto, "0");
                                    }
                                }
                            }
                            else
                            {
                                // No separator means the rounded value is whole. With _Decimales
                                // 2, "7" becomes "7,00"; with 0 it stays "7".
                                if (_Decimales != 0)
                                {
                                    texto = Funciones.Concatenar(texto, ",");
                                    for (int i = 0; i < _Decimales; i++)
                                    {
                                        texto = Funciones.Concatenar(texto, "0");
                                    }
                                }
                            }
                            // value now holds the formatted text, which is also what the PDF path
                            // below is built from.
                            value = texto;
                        }
                        Caja.Text = value;
                        // Help text is re-associated after each write to the box in the non-date
                        // cases; the date case skips this.
                        Funciones.Pantalla.AsociaAyudaContextual(Caja, _AyudaContextual);
                        break;
                    case TipoDato.FECHA:
                        // Dates: null becomes empty, time parts are removed in the same order as
                        // in the getter and surrounding spaces are trimmed. No validation happens
                        // here; that waits for Caja_Leave.
                        if (value != null)
                        {
                            value = value.Replace("00:00:00", Funciones.CadenaVacia());
                            value = value.Replace("0:00:00", Funciones.CadenaVacia());
                            value = value.Trim();
                        }
                        Caja.Text = (value == null) ? Funciones.CadenaVacia() : value;
                        break;
                    default:
                        Caja.Text = value;
                        Funciones.Pantalla.AsociaAyudaContextual(Caja, _AyudaContextual);
                        break;
                }
                // A linked PDF control is repointed on every write, even when the value is
                // emptied, to the image folder, a backslash, the value and ".pdf".
                if (_Pdf != null)
                {
                    _Pdf._Valor = Funciones.Concatenar(Funciones.Archivos.LeeCarpetaImagenes(), "\\", value, ".pdf");
                }
            }
        }

        [Category("_FenveVan"),
        DefaultValue(false),
        Description("Devuelve o establece si el campo es foco")]
        public bool _EsFoco { get; set; }

        [Category("_FenveVan"),
        DefaultValue(false),
        Description("Devuelve o establece si el campo es un campo de bloqueo con algún valor")]
        public bool _EsCampoBloqueo { get; set; }

        [Category("_FenveVan")]
        public int _IndiceBarraDetalle { get; set; }

        [Category("_FenveVan")]
        public string _TextoBloqueo { get; set; }

        [Category("_FenveVan"),
        DefaultValue(false),
        Description("Para los campos de unión entre maestro y detalle")]
        public bool _EsClaveDetalle { get; set; }

        [Category("_FenveVan"),
        DefaultValue(false),
        Description("Devuelve o establece si el campo se escribe sólo en mayúsculas")]
        public bool _Mayusculas
        {
            get
            {
                return mayusculas;
            }
            set
            {
                mayusculas = value;
                // A true value sets upper case; false undoes it if upper case is still in force.
                if (mayusculas)
                {
                    Caja.CharacterCasing = CharacterCasing.Upper;
                }
                else if (Caja.CharacterCasing == CharacterCasing.Upper)
                {
                    Caja.CharacterCasing = CharacterCasing.Normal;
                }
            }

        }

        /// <summary>
        /// Casing is shared with _Mayusculas, and the last true assignment wins. Example:
        /// _Mayusculas true, then _Minusculas true gives Lower; then _Minusculas false gives
        /// Normal, while the mayusculas flag still reads true.
        /// </summary>
        [Category("_FenveVan"),
        DefaultValue(false),
        Description("Devuelve o establece si el campo se escribe sólo en minúsculas")]
        public bool _Minusculas
        {
            get
            {
                return minusculas;
            }
            set
            {
                minusculas = value;
                if (minusculas)
                {
                    Caja.CharacterCasing = CharacterCasing.Lower;
                }
                else if (Caja.CharacterCasing == CharacterCasing.Lower)
                {
                    Caja.CharacterCasing = CharacterCasing.Normal;
                }
            }
        }

        [Category("_FenveVan"),
        DefaultValue(false),
        Description("Devuelve o establece si el campo se presenta como una contraseña")]
        public bool _EsPassword
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
                // '\0' turns masking off; with the flag set, each typed character shows as '*'.
                Caja.PasswordChar = (password) ? '*' : '\0';
            }
        }

        /// <summary>
        /// Used by the _Valor setter and Caja_Leave as the number of rounding digits and as the
        /// count of zeros padded after the comma; Math.Round accepts only 0 to 15 here.
        /// </summary>
        [Category("_FenveVan"),
        DefaultValue(false),
        Description("Devuelve o establece el número de decimales del campo")]
        public int _Decimales { get; set; }

        /// <summary>
        /// Maps straight to the box's MaxLength. Assigning FECHA to _TipoDato sets it to 10, so
        /// whichever of the two is set last wins.
        /// </summary>
        [Category("_FenveVan"),
        DefaultValue(0),
        Description("Devuelve o establece el número máximo de caracteres del campo")]
        public int _MaxCaracteres
        {
            get
            {
                return (Caja.MaxLength);
            }
            set
            {
                Caja.MaxLength = value;
            }
        }

        [Category("_FenveVan"),
        DefaultValue(""),
        Description("Devuelve o establece la columna a la que se enlazará en la base de datos")]
        public String _Columna
        {
            get
            {
                return columna;
            }
            set
            {
                // The title is filled from the column name plus ":" only while the title is still
                // empty, so an explicit _Titulo set earlier is kept and one set later replaces it.
                columna = value;
                if (_Titulo == Funciones.CadenaVacia())
                {
                    _Titulo = Funciones.Concatenar(columna, ":");
                }
            }
        }

        public TipoDato _TipoDato
        {
            get
            {
                return tipoDato;
            }
            set
            {
                tipoDato = value;

                // Numeric kinds are right-aligned. FECHA also attaches the date menu to the
                // control, limits input to 10 characters for dd/mm/yyyy and sets Width to 65,
                // which raises Entrada_Resize; a later _Ancho or _MaxCaracteres assignment
                // overrides these values.
                switch (tipoDato)
                {
                    case TipoDato.ENTERO:
                    case TipoDato.ENTERONEGATIVO:
                    case TipoDato.REAL:
                    case TipoDato.MONEDA:
                        Caja.TextAlign = HorizontalAlignment.Right;
                        break;

                    case TipoDato.FECHA:
                        ContextMenuStrip = contextMenuStrip1;
                        Caja.MaxLength = 10;
                        this.Width = 65;
                        break;
                    case TipoDato.TEXTO:
                    default:
                        break;
                }
            }
        }

        [Category("_FenveVan"),
        DefaultValue(""),
        Description("Obtiene o establece la ayuda contextual del control")]
        private String ayudaContextual;
        public String _AyudaContextual
        {
            get
            {
                return ayudaContextual;
            }
            set
            {
                // The same help text goes to both the box and the caption, and the _Valor setter
                // repeats the association for the box after each non-date write.
                ayudaContextual = value;
                Funciones.Pantalla.AsociaAyudaContextual(Caja, ayudaContextual);
                Funciones.Pantalla.AsociaAyudaContextual(etiqueta, ayudaContextual);
            }
        }

        /// <summary>
        /// Only the inner box is enabled or disabled; the caption and the user control keep their
        /// own Enabled state.
        /// </summary>
        [Category("_FenveVan"),
        DefaultValue(true),
        Description("Devuelve o establece la disponibilidad de la caja de texto")]
        public Boolean _Enabled
        {
            get
            {
                return Caja.Enabled;
            }
            set
            {
                Caja.Enabled = value;
            }
        }

        [Category("_FenveVan"),
        DefaultValue(false),
        Description("Devuelve o establece si el campo es clave en la base de datos")]
        public bool _Obligatorio
        {
            get
            {
                return obligatorio;
            }
            set
            {
                obligatorio = value;
                // Required fields are light yellow; otherwise the box goes back to white unless it
                // is a key field, which stays yellow, as Caja_Leave does.
                if (obligatorio) Caja.BackColor = Color.LightYellow;
                else if (!campoClave) Caja.BackColor = Color.White;
            }
        }

        /// <summary>
        /// Stores master or detail membership; nothing in this class reads it.
        /// </summary>
        public Tipo _Tipo
        {
            get
            {
                return tipo;
            }
            set
            {
                tipo = value;
            }
        }

        [Category("_FenveVan"),
        DefaultValue(false),
        Description("Devuelve o establece si el campo es clave en la base de datos")]
        public bool _CampoClave
        {
            get
            {
                return campoClave;
            }
            set
            {
                // Setting true makes the box yellow, makes box and caption bold from the control's
                // font, and sets Width to 50, which raises Entrada_Resize. Setting false only
                // clears the flag, so colour, font and width stay until something else changes
                // them, such as Caja_Leave choosing the colour. The flag also makes
                // Caja_TextChanged refresh the linked images.
                campoClave = value;
                if (campoClave)
                {
                    Caja.BackColor = Color.Yellow;
                    Font f = new Font(this.Font, FontStyle.Bold);
                    Caja.Font = f;
                    etiqueta.Font = f;
                    this.Width = 50;
                }
            }
        }

        /// <summary>
        /// Changes only the box's font; the caption keeps its own.
        /// </summary>
        public Font _Fuente
        {
            get { return Caja.Font; }
            set { Caja.Font = value; }
        }

        [Category("_FenveVan"),
        DefaultValue(false),
        Description("Devuelve o establece el ancho del control")]
        public int _Ancho
        {
            get
            {
                return ancho;
            }
            set
            {
                // Reading returns the stored value, not the current Width. Setting Width raises
                // Entrada_Resize, which stretches box and caption to match.
                ancho = value;
                this.Width = ancho;
            }
        }

        [Category("_FenveVan"),
        DefaultValue(false),
        Description("Devuelve o establece si el campo es multilinea")]
        public bool _Multilinea
        {
            get
            {
                return multilinea;
            }
            set
            {
                // Multiline is paired with a vertical scroll bar. Entrada_Resize reads the flag,
                // so the control's height is free to change only while it is true.
                Caja.Multiline = value;
                Caja.ScrollBars = (value) ? ScrollBars.Vertical : ScrollBars.None;
                multilinea = value;
            }
        }
        #endregion

        #region Eventos

        /// <summary>
        /// Multiline boxes fill the height left under the 16-pixel caption. Single-line fields are
        /// pinned to 36 pixels; assigning Height raises Resize again, but the second pass finds 36
        /// already and changes nothing.
        /// </summary>
        private void Entrada_Resize(object sender, EventArgs e)
        {
            if (_Multilinea)
            {
                Caja.Height = this.Height - 16;
            }
            else
            {
                this.Height = 36;
            }
            // Box and caption always span the full control width, which is how the widths from
            // _Ancho, _CampoClave and FECHA reach the inner controls.
            Caja.Width = this.Width;
            etiqueta.Width = this.Width;
        }

        private void Caja_KeyPress(object sender, KeyPressEventArgs e)
        {
            // In a single-line box Enter is swallowed and turned into Tab, which moves focus to
            // the next control and so runs Caja_Leave; multiline boxes keep Enter as a new line.
            // The zeroed KeyChar then leaves the key handled in every case below.
            if (!_Multilinea)
            {
                if (e.KeyChar == Convert.ToChar(Keys.Return))
                {
                    e.KeyChar = Convert.ToChar(0);
                    e.Handled = true;
                    SendKeys.Send("{TAB}");
                }
            }
            switch (_TipoDato)
            {
                // Whole numbers: only digits and backspace reach the box; any other character,
                // including '-', is dropped.
                case TipoDato.ENTERO:
                    if (Char.IsDigit(e.KeyChar))
                        e.Handled = false;
                    else
                        e.Handled = (e.KeyChar == Convert.ToChar(Keys.Back)) ? false : true;
                    break;
                case TipoDato.REAL:
                case TipoDato.MONEDA:
                    // Digits, ',', '.', backspace and, with _RealNegativo, '-' are let through;
                    // every other character is dropped.
                    if (Char.IsDigit(e.KeyChar) || e.KeyChar == Convert.ToChar(",") || e.KeyChar == Convert.ToChar(".") || e.KeyChar == Convert.ToChar(Keys.Back) || (_RealNegativo && e.KeyChar == Convert.ToChar("-")))
                    {
                        // '.' is rewritten to ',' so both keys type the same separator. Handled is
                        // set here, but the else branch below resets it to false, so the ',' is
                        // inserted.
                        if (e.KeyChar == Convert.ToChar("."))
                        {
                            e.KeyChar = Convert.ToChar(",");
                            e.Handled = true;
                        }
                        // With _RealNegativo the minus sign is added once as a prefix, as in
                        // ENTERONEGATIVO; the box is written directly since "-" alone is no number.
                        if (e.KeyChar == Convert.ToChar("-"))
                        {
                            e.Handled = true;
                            if (_Valor.IndexOf('-', 0) < 0) Caja.Text = Funciones.Concatenar("-", _Valor);
                            Caja.SelectionStart = Caja.Text.Length;
                        }
                        else
                        {
                            e.Handled = false;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                    break;
                // Dates accept only digits, '/' and backspace; the layout is checked later, in
                // Caja_Leave.
                case TipoDato.FECHA:
                    if (Char.IsDigit(e.KeyChar) || e.KeyChar == Convert.ToChar("/") || e.KeyChar == Convert.ToChar(Keys.Back))
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                    break;
                case TipoDato.ENTERONEGATIVO:
                    if (Char.IsDigit(e.KeyChar) || e.KeyChar == Convert.ToChar("-") || e.KeyChar == Convert.ToChar(Keys.Back))
                    {
                        // The minus sign is never typed into the text. It is added once as a
                        // prefix, and repeated presses are ignored while a '-' is already present.
                        // The caret goes back to the end so that further digits follow the number.
                        if (e.KeyChar == Convert.ToChar("-"))
                        {
                            e.Handled = true;
                            // Going through _Valor reaches its default branch for this kind, which
                            // writes Caja.Text with no numeric formatting.
                            if (_Valor.IndexOf('-', 0) < 0) _Valor = Funciones.Concatenar("-", _Valor);
                            Caja.SelectionStart = Caja.Text.Length;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                    break;
                case TipoDato.TEXTO:
                default:
                    break;
            }
        }

        private void Caja_Leave(object sender, EventArgs e)
        {
            // Restores the resting colour in place of the gray set by Caja_Enter: yellow for key
            // fields, light yellow for required ones, white otherwise.
            if (_CampoClave)
            {
                Caja.BackColor = Color.Yellow;
            }
            else
            {
                Caja.BackColor = (_Obligatorio) ? Color.LightYellow : Color.White;
            }

            // erroneos
            if (_TipoDato == TipoDato.ENTERONEGATIVO)
            {
                // A lone "-" left by the prefix logic becomes "0". An empty field takes
                // _ValorPorDefecto when one is set.
                if (_Valor == "-") _Valor = "0";
                if (_Valor == Funciones.CadenaVacia())
                {
                    if (_ValorPorDefecto != null) _Valor = _ValorPorDefecto;
                }
            }
            if (_TipoDato == TipoDato.FECHA)
            {
                try
                {
                    // Shortcuts are expanded by length, with the current month and year filling
                    // the gaps. One or two typed digits become the day of the current month.
                    // "ddmm" and "dd/mm" get the current year, "ddmmyy" gets a "20" century,
                    // "ddmmyyyy" gets slashes, and 10 characters are rebuilt with '/' at indices 2
                    // and 5. Other lengths, and 5-character text without '/' at index 2, reach the
                    // parse step unchanged.
                    switch (_Valor.Length)
                    {
                        case 1:
                            string mesActual = Funciones.FormatoEntero(DateTime.Now.Month, 2);
                            _Valor = Funciones.Concatenar(
                                Funciones.FormatoEntero(Funciones.Valoraciones.Valorar(_Valor), 2),
                                "/",
                                mesActual,
                                "/",
                                Convert.ToString(Funciones.Fechas.AnoActual()));
                            break;
                        case 2:
                            mesActual = Funciones.FormatoEntero(DateTime.Now.Month, 2);
                            _Valor = Funciones.Concatenar(_Valor, "/", mesActual, "/", Convert.ToString(Funciones.Fechas.AnoActual()));
                            break;
                        case 4:
                            _Valor = Funciones.Concatenar(_Valor.Substring(0, 2), "/", _Valor.Substring(2, 2), "/", Convert.ToString(Funciones.Fechas.AnoActual()));
                            break;
                        case 5:
                            if (_Valor.Substring(2, 1) == "/")
                            {
                                _Valor = Funciones.Concatenar(
                                    _Valor.Substring(0, 2),
                                    "/",
                                    _Valor.Substring(3, 2),
                                    "/",
                                    Convert.ToString(Funciones.Fechas.AnoActual()));
                            }
                            break;
                        case 6:
                            _Valor = Funciones.Concatenar(
                                _Valor.Substring(0, 2),
                                "/",
                                _Valor.Substring(2, 2),
                                "/20",
                                _Valor.Substring(4, 2));
                            break;
                        case 8:
                            _Valor = Funciones.Concatenar(_Valor.Substring(0, 2), "/", _Valor.Substring(2, 2), "/", _Valor.Substring(4, 4));
                            break;
                        case 10:
                            _Valor = Funciones.Concatenar(_Valor.Substring(0, 2), "/", _Valor.Substring(3, 2), "/", _Valor.Substring(6, 4));
                            break;
                        default:
                            break;
                    }

                    // Parses the text, then keeps the first 10 characters of the default DateTime
                    // string. This drops the time and rejects dates that do not exist, such as day
                    // 31 of month 02. Both parsing and output follow the current culture.
                    if (!esFechaMedieval)
                    {
                        _Valor = Convert.ToString(DateTime.Parse(_Valor)).Substring(0, 10);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure lands here, including empty text, which DateTime.Parse rejects.
                    // The error is logged, the message is shown only if there was text, and the
                    // field is emptied, so an empty field leaves silently as empty.
                    Funciones.Log.InsertarError("Entrada.Caja_Leave", ex.Message);
                    if (_Valor != Funciones.CadenaVacia()) Funciones.Pantalla.MuestraMensaje("El formato de fecha no es el correcto (dd/mm/aaaa)");
                    _Valor = Funciones.CadenaVacia();
                }
            }
            if (_TipoDato == TipoDato.REAL || _TipoDato == TipoDato.MONEDA)
            {
                // realizo redondeo al número de decimales
                if (_Valor != null && _Valor != Funciones.CadenaVacia())
                {
                    string texto = "";
                    try
                    {
                        texto = Convert.ToString(Math.Round(Convert.ToDouble(_Valor), _Decimales));
                    }
                    catch (Exception ex)
                    {
                        Funciones.Log.InsertarError("Entrada.Caja_Leave", ex.Message);
                        texto = "0";
                    }
                    if (texto.IndexOf(',') >= 0)
                    {
                        int Pos = texto.IndexOf(',') + _Decimales + 1;
                        if (texto.Length < Pos)
                        {
                            int cuantos = Pos - texto.Length;
                            for (int i = 0; i < cuantos; i++)
                            {
                                texto = Funciones.Concatenar(texto, "0");
                            }
                        }
                    }
                    else if (_Decimales != 0)
                    {
                        texto = Funciones.Concatenar(texto, ",");
                        for (int i = 0; i < _Decimales; i++)
                        {
                            texto = Funciones.Concatenar(texto, "0");
                        }
                    }
                    Caja.Text = texto;
                }
            }
            // The normalized value is compared with the snapshot from Caja_Enter, so text
            // reformatted on exit counts as a change. Typing "5" into an empty date field and
            // leaving raises __AlSalirConCambio and then __AlSalir.
            if (_Valor != valorInicial)
            {
                LanzaSalidaConCambio(null);
                LanzaAlSalir(null);
            }
            else
            {
                LanzaAlSalir(null);
            }
        }

        /// <summary>
        /// For key fields the text is turned into an integer by Funciones.Valoraciones.Valorar, and
        /// only positive results refresh the linked images; zero or negative results leave them as
        /// they were. __DespuesDeCargar fires afterwards for every field type.
        /// </summary>
        private void Caja_TextChanged(object sender, EventArgs e)
        {
            if (campoClave)
            {
                int valor = Funciones.Valoraciones.Valorar(_Valor);
                if (valor > 0)
                {
                    if (_Imagen1 != null) _Imagen1.RefrescaImagen(valor);
                    if (_Imagen2 != null) _Imagen2.RefrescaImagen(valor);
                }
            }
            LanzaDespuesDeCargar(null);
        }

        /// <summary>
        /// Gray marks the focused box, except for key fields, which stay yellow. Reading _Valor
        /// first applies the date clean-up, so the snapshot matches what the getter returns on
        /// exit.
        /// </summary>
        private void Caja_Enter(object sender, EventArgs e)
        {
            if (!_CampoClave)
                Caja.BackColor = Color.LightGray;
            valorInicial = _Valor;
        }

        #endregion

        /// <summary>
        /// Opens the calendar modally with the current value. A returned Fecha of "-1" keeps the
        /// old value; anything else is assigned through _Valor. The dialog is disposed afterwards.
        /// </summary>
        private void Caja_DoubleClick(object sender, EventArgs e)
        {
            if (_TipoDato == TipoDato.FECHA)
            {
                Calendario.Calendario c = new Calendario.Calendario();
                c.Fecha = _Valor;
                c.ShowDialog();
                if (c.Fecha != "-1") _Valor = c.Fecha;
                c.Dispose();
            }
        }

        /// <summary>
        /// Writes the date from Funciones.Fechas.FechaHoy through the setter, so the text is
        /// cleaned like any other date.
        /// </summary>
        private void introduceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _Valor = Funciones.Fechas.FechaHoy();
        }

        /// <summary>
        /// The caption turns red while focus is anywhere in the control and goes back to navy, its
        /// designer colour, when focus leaves.
        /// </summary>
        private void Entrada_Enter(object sender, EventArgs e)
        {
            etiqueta.ForeColor = Color.Red;
        }

        private void Entrada_Leave(object sender, EventArgs e)
        {
            etiqueta.ForeColor = Color.Navy;
        }

        /// <summary>
        /// Emptying goes through the setter, so a linked _Pdf is repointed as well.
        /// </summary>
        private void vaciarCampoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _Valor = Funciones.CadenaVacia();
        }

        /// <summary>
        /// Rewrites the value through the setter after passing it to Funciones.AMayusculas.
        /// </summary>
        private void pasarAMayúsculasToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _Valor = Funciones.AMayusculas(_Valor);
        }
    }



    #region Diseñador del control
    public partial class Entrada
    {
        /// <summary>
        /// Componente que contiene la estructura de los componentes del control
        /// </summary>
        public class ControlActionList : DesignerActionList
        {
            /// <summary>
            /// Declaración de variable y servicios
            /// </summary>
            private Entrada componente;
            /// <summary>
            /// Resolved once in the constructor and used by every setter below to redraw the smart
            /// tag panel.
            /// </summary>
            private DesignerActionUIService designerActionUISvc = null;

            /// <summary>
            /// The cast leaves componente null for any component that is not an Entrada;
            /// ControlDesigner builds this list only for its own component.
            /// </summary>
            public ControlActionList(IComponent component) : base(component)
            {
                //Guardar referencia al componente que se diseña
                componente = component as Entrada;
                designerActionUISvc = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;             
            }

            #region Propiedades
            /// <summary>
            /// Each property here mirrors one of Entrada's. Reads go straight to the component;
            /// writes go through GetPropertyByName and PropertyDescriptor.SetValue, so the design
            /// environment is notified of the change, and then Refresh redraws the panel.
            /// </summary>
            public String _Columna
            {
                get { return componente._Columna; }
                set
                {
                    GetPropertyByName("_Columna").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public String _AyudaContextual
            {
                get { return componente._AyudaContextual; }
                set
                {
                    GetPropertyByName("_AyudaContextual").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public Boolean _Enabled
            {
                get { return componente._Enabled; }
                set
                {
                    GetPropertyByName("_Enabled").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public bool _CampoClave
            {
                get { return componente._CampoClave; }
                set
                {
                    GetPropertyByName("_CampoClave").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public bool _Multilinea
            {
                get { return componente._Multilinea; }
                set
                {
                    GetPropertyByName("_Multilinea").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public int _MaxCaracteres
            {
                get { return componente._MaxCaracteres; }
                set
                {
                    GetPropertyByName("_MaxCaracteres").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public int _Ancho
            {
                get { return componente._Ancho; }
                set
                {
                    GetPropertyByName("_Ancho").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public string _Titulo
            {
                get
                {
                    return componente._Titulo;
                }
                set
                {
                    GetPropertyByName("_Titulo").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public string _ValorPorDefecto
            {
                get
                {
                    return componente._ValorPorDefecto;
                }
                set
                {
                    GetPropertyByName("_ValorPorDefecto").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public EntradaPDF _Pdf
            {
                get { return componente._Pdf; }
                set
                {
                    GetPropertyByName("_Pdf").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public bool _Mayusculas
            {
                get { return componente._Mayusculas; }
                set
                {
                    GetPropertyByName("_Mayusculas").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public bool _Minusculas
            {
                get { return componente._Minusculas; }
                set
                {
                    GetPropertyByName("_Minusculas").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public int _Decimales
            {
                get { return componente._Decimales; }
                set
                {
                    GetPropertyByName("_Decimales").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public bool _EsPassword
            {
                get { return componente._EsPassword; }
                set
                {
                    GetPropertyByName("_EsPassword").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public string _Valor
            {
                get
                {
                    return componente._Valor;
                }
                set
                {
                    GetPropertyByName("_Valor").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public Tipo _Tipo
            {
                get { return componente._Tipo; }
                set
                {
                    GetPropertyByName("_Tipo").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }

            public TipoDato _TipoDato
            {
                get { return componente._TipoDato; }
                set
                {
                    GetPropertyByName("_TipoDato").SetValue(componente, value);
                    designerActionUISvc.Refresh(Component);
                }
            }
            #endregion

            #region Helpers
            /// <summary>
            /// Looks up the descriptor by exact property name. A name that does not exist, for
            /// instance after an Entrada property is renamed, throws ArgumentException carrying
            /// that name.
            /// </summary>
            private PropertyDescriptor GetPropertyByName(String propName)
            {
                PropertyDescriptor prop;
                prop = TypeDescriptor.GetProperties(componente)[propName];
                if (prop == null)
                {
                    throw new ArgumentException("Propiedad del componente no encontrada",propName);
                }
                else
                {
                    return prop;
                }
            }

            #endregion

            #region Métodos
            /// <summary>
            /// Headers define the groups. Each property item's first argument names a property of
            /// this action list, which is found by that name, and its third argument names the
            /// group it appears in.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection items = new DesignerActionItemCollection();
                items.Add(new DesignerActionHeaderItem("Apariencia"));
                items.Add(new DesignerActionHeaderItem("Datos"));
                items.Add(new DesignerActionHeaderItem("Otros datos"));
                items.Add(new DesignerActionHeaderItem("Enlace"));

                items.Add(new DesignerActionPropertyItem("_Columna", "Columna BD:", "Datos", "Columna de acceso a la base de datos"));
                items.Add(new DesignerActionPropertyItem("_AyudaContextual", "Ayuda cont.:", "Otros datos", ""));
                items.Add(new DesignerActionPropertyItem("_Tipo", "Tipo:", "Datos", "Si es maestro o detalle" ));
                items.Add(new DesignerActionPropertyItem("_TipoDato", "Tipo de dato:", "Datos", ""));
                items.Add(new DesignerActionPropertyItem("_Enabled", "Disponibilidad:", "Apariencia", ""));
                items.Add(new DesignerActionPropertyItem("_Ancho", "Ancho entrada:", "Apariencia", ""));
                items.Add(new DesignerActionPropertyItem("_Titulo", "Título:", "Apariencia", ""));
                items.Add(new DesignerActionPropertyItem("_Mayusculas", "Mayúsculas", "Apariencia", ""));
                items.Add(new DesignerActionPropertyItem("_Minusculas", "Minúsculas", "Apariencia", ""));
                items.Add(new DesignerActionPropertyItem("_Valor", "Valor:", "Datos", ""));
                items.Add(new DesignerActionPropertyItem("_ValorPorDefecto", "Valor por defecto:", "Datos", ""));
                items.Add(new DesignerActionPropertyItem("_Pdf", "Componente PDF:", "Enlace", ""));
                items.Add(new DesignerActionPropertyItem("_EsPassword", "Es Password", "Apariencia", ""));
                items.Add(new DesignerActionPropertyItem("_Decimales", "Nº Decimales:", "Otros datos", ""));
                items.Add(new DesignerActionPropertyItem("_MaxCaracteres", "Nº Caracteres:", "Apariencia", ""));
                items.Add(new DesignerActionPropertyItem("_CampoClave", "Campo clave", "Datos", ""));
                items.Add(new DesignerActionPropertyItem("_Multilinea", "Multilinea", "Apariencia", ""));

                // Location and Size are read when the items are built, so these texts show the
                // values current at that moment.
                StringBuilder sbHeader = new StringBuilder("Posición: ");
                sbHeader.Append(componente.Location);
                StringBuilder sbSubHeader = new StringBuilder("Tamaño: ");
                sbSubHeader.Append(componente.Size);
                items.Add(new DesignerActionTextItem(Convert.ToString(sbHeader), "Información"));
                items.Add(new DesignerActionTextItem(Convert.ToString(sbSubHeader), "Información"));
                return items;
            }
            #endregion
        }

        /// <summary>
        /// Designer
        /// </summary>
        [Designer(typeof(Entrada.ControlDesigner)), PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public class ControlDesigner : System.Windows.Forms.Design.ControlDesigner
        {
            /// <summary>
            /// Built on first request and then cached, so this designer keeps one ControlActionList
            /// for its whole life.
            /// </summary>
            private DesignerActionListCollection actionList = null;

            public override DesignerActionListCollection ActionLists
            {
                get
                {
                    if (actionList == null)
                    {
                        actionList = new DesignerActionListCollection();
                        // Añadir la lista de acciones personalizadas al diseñador del control
                        actionList.Add(new ControlActionList(this.Component));
                    }
                    return actionList;
                }
            }

            
        }
    }
    #endregion
}
