using System;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace BE_Ws_Afip
{
    public static class CertificadosX509Lib
    {
        public static bool VerboseMode;

        // Lee el certificado con su clave privada
        public static X509Certificate2 ObtieneCertificado(byte[] certificado, string password) =>
            new X509Certificate2(certificado, password);

        // Firma el mensaje como CMS SignedData, con el mensaje como contenido y el certificado del firmante incluido
        public static byte[] FirmaBytesMensaje(byte[] mensaje, X509Certificate2 certificadoFirmante)
        {
            var signedCms = new SignedCms(new ContentInfo(mensaje));
            var cmsFirmante = new CmsSigner(certificadoFirmante) { IncludeOption = X509IncludeOption.EndCertOnly };
            if (VerboseMode)
                Console.WriteLine("***Firmando con: " + cmsFirmante.Certificate.Subject);
            signedCms.ComputeSignature(cmsFirmante);
            return signedCms.Encode();
        }
    }
}
