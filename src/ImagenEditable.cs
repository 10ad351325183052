using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Controles.Componentes
{
    /// <summary>
    /// Imagen del registro cuya clave tiene una Entrada
    /// </summary>
    public class ImagenEditable : PictureBox
    {
        /// <summary>
        /// Muestra "carpeta de imágenes/valor.jpg" si existe, y ninguna imagen si no
        /// </summary>
        public void RefrescaImagen(int valor)
        {
            string ruta = Funciones.Concatenar(Funciones.Archivos.LeeCarpetaImagenes(), "/", Convert.ToString(valor), ".jpg");
            Image = (File.Exists(ruta)) ? Image.FromFile(ruta) : null;
        }
    }
}
