using System;
using System.IO;

namespace Comunes
{
    public static class FuncionesComunes
    {
        // Carpeta base de la aplicacion, con su separador final
        public static readonly string LOCAL_PATH =
            AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

        public static DateTime Now() => DateTime.Now;

        // Agrega el texto y un fin de linea; si el archivo supera maxKb kilobytes lo empieza de nuevo
        public static void AppendStrFile(string archivo, string texto, short maxKb)
        {
            if (File.Exists(archivo) && new FileInfo(archivo).Length > maxKb * 1024L)
                File.Delete(archivo);
            File.AppendAllText(archivo, texto + Environment.NewLine);
        }

        public static void AppendStrFile(string archivo, string formato, params object[] args) =>
            AppendStrFile(archivo, string.Format(formato, args), 512);
    }
}
