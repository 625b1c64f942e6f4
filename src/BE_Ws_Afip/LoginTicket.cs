/*
 * Obtains a login ticket (token and sign) for a service and CUIT, reusing a cached response file
 * while it is still valid. Otherwise it builds a request XML from the template, signs it as CMS
 * with the PFX certificate, and sends it in Base64 to the WSAA loginCms operation. It then parses
 * the response into the public fields and saves it as the new cache file. Each step wraps any
 * failure in an Exception whose message names that step.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using Comunes;
using WSAA;

namespace BE_Ws_Afip
{
    public class LoginTicket
    {
        // Variables globales
        public string XmlStrLoginTicketRequestTemplate =
            "<loginTicketRequest><header><uniqueId></uniqueId><generationTime></generationTime><expirationTime></expirationTime></header><service></service></loginTicketRequest>";

        public uint UniqueId; // Entero de 32 bits sin signo que identifica el requerimiento
        public DateTime GenerationTime; // Momento en que fue generado el requerimiento
        public DateTime ExpirationTime; // Momento en el que expira la solicitud
        public string Service; // Identificacion del WSN para el cual se solicita el TA
        public string Sign; // Firma de seguridad recibida en la respuesta
        public string Token; // Token de seguridad recibido en la respuesta
        /// <summary>
        /// Log file path used by AppendStrFile in verbose mode; it is only read in this class,
        /// never assigned.
        /// </summary>
        public string ArchLog;
        /// <summary>
        /// Built in step 1 from the template and kept after the call.
        /// </summary>
        public XmlDocument XmlLoginTicketRequest;
        /// <summary>
        /// Holds the parsed response, taken from the cache file or from the service.
        /// </summary>
        public XmlDocument XmlLoginTicketResponse;
        public byte[] CertificadoFirmante;

        // Valida los certificados ssl (https)
        private bool ValidaCertificados(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // The connection is accepted only when the certificate chain
            // validated with no policy errors.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Shared by every instance and incremented once per request built. The first request in a
        /// process therefore gets 1, and unchecked arithmetic wraps it to 0 after uint.MaxValue.
        /// </summary>
        private static uint _globalUniqueId; // OJO! NO ES THREAD-SAFE

        private bool _verboseMode;

        /// <summary>
        /// Returns the response XML text, either cached or fresh. argPass defaults to empty and is
        /// passed unchanged to the certificate loader.
        /// </summary>
        public string ObtenerLoginTicketResponse(string argServicio, string argUrlWsaa, byte[] pfxCert, bool argVerbose,
            string argCuit, string argPass = "")
        {
            // Both service and CUIT are trimmed, so service "wsfex" and CUIT "20123456789" give
            // LOCAL_PATH + "TA_wsfex_20123456789".
            var archivoAuxiliar = FuncionesComunes.LOCAL_PATH + "TA_" + argServicio.Trim() + "_" + argCuit.Trim();
            CertificadoFirmante = pfxCert;
            _verboseMode = argVerbose;
            // Assigns a static setting on the certificate library, so it also applies to its other
            // callers.
            CertificadosX509Lib.VerboseMode = argVerbose;


            string cmsFirmadoBase64;
            var strResultado = "";
            XmlNode uniqueIdNode;
            XmlNode generationTimeNode;
            XmlNode expirationTimeNode;
            XmlNode serviceNode;

            if (File.Exists(archivoAuxiliar))
            {
                try
                {
                    XmlLoginTicketResponse = new XmlDocument();
                    strResultado = File.ReadAllText(archivoAuxiliar);
                    XmlLoginTicketResponse.LoadXml(strResultado);

                    UniqueId = uint.Parse(XmlLoginTicketResponse.SelectSingleNode("//uniqueId").InnerText);
                    GenerationTime = DateTime.Parse(XmlLoginTicketResponse.SelectSingleNode("//generationTime")
                        .InnerText);
                    ExpirationTime = DateTime.Parse(XmlLoginTicketResponse.SelectSingleNode("//expirationTime")
                        .InnerText);
                    Sign = XmlLoginTicketResponse.SelectSingleNode("//sign").InnerText;
                    Token = XmlLoginTicketResponse.SelectSingleNode("//token").InnerText;

                    // The cached ticket is reused only while more than one hour remains. With
                    // expiration 18:00, it is reused at 16:59 because 17:00 > 16:59, but not at
                    // 17:00, where the strict comparison fails and a new request is made.
                    if (ExpirationTime.AddHours(-1) > FuncionesComunes.Now())
                    {
                        return strResultado;
                    }
                }
                catch (Exception exc)
                {
                    // A cache file that exists but cannot be read or parsed throws here; it does
                    // not fall through to a new request.
                    throw new Exception("***Error al abrir: " + archivoAuxiliar + " : " + exc.Message);
                }
            }

            // PASO 1: GENERA EL LoginTicketRequest.xml
            try
            {
                // Genera el Unique ID de averiguacion de ticket (similar a un Nro. de transaccion)
                _globalUniqueId++;

                // Lee el template  LoginTicket.xml del request
                XmlLoginTicketRequest = new XmlDocument();
                XmlLoginTicketRequest.LoadXml(XmlStrLoginTicketRequestTemplate);

                // Pone la hora de solicitud
                uniqueIdNode = XmlLoginTicketRequest.SelectSingleNode("//uniqueId");
                generationTimeNode = XmlLoginTicketRequest.SelectSingleNode("//generationTime");
                expirationTimeNode = XmlLoginTicketRequest.SelectSingleNode("//expirationTime");
                serviceNode = XmlLoginTicketRequest.SelectSingleNode("//service");

                // The validity window runs from 10 minutes before to 10 minutes after local time.
                // The "s" format writes yyyy-MM-ddTHH:mm:ss with no offset.
                generationTimeNode.InnerText = DateTime.Now.AddMinutes(-10).ToString("s");
                expirationTimeNode.InnerText = DateTime.Now.AddMinutes(10).ToString("s");
                uniqueIdNode.InnerText = _globalUniqueId.ToString();
                serviceNode.InnerText = argServicio;

                Service = argServicio;
                if (_verboseMode)
                    FuncionesComunes.AppendStrFile(ArchLog, FuncionesComunes.Now() + XmlLoginTicketRequest.OuterXml,
                        512);
            }
            catch (Exception exc)
            {
                throw new Exception("***Error GENERANDO el LoginTicketRequest : " + exc.Message +
                                    exc.StackTrace);
            }


            // PASO 2: FIRMA EL LoginTicketRequest.xml
            try
            {
                // Lee dysk que contiene el certificado y la clave privada

                if (_verboseMode)
                    FuncionesComunes.AppendStrFile(ArchLog,
                        FuncionesComunes.Now() + "***Leyendo certificado: {0}", CertificadoFirmante.Length);
                // Loads the certificate and its private key from the PFX bytes using argPass.
                var certFirmante =
                    CertificadosX509Lib.ObtieneCertificado(CertificadoFirmante,
                        argPass); // Lee el certificado recibido con su clave
                if (_verboseMode)
                {
                    FuncionesComunes.AppendStrFile(ArchLog,
                        FuncionesComunes.Now() + "***Firmando con: " + certFirmante.Subject
                        , 512);
                    FuncionesComunes.AppendStrFile(ArchLog,
                        FuncionesComunes.Now() + XmlLoginTicketRequest.OuterXml, 512);
                }

                // Convierte el LoginTicketRequest a bytes, firma y encode
                var msgBytes = Encoding.UTF8.GetBytes(XmlLoginTicketRequest.OuterXml);
                // The signed CMS envelope embeds the request XML; its Base64 text is what the
                // service receives.
                var encodedSignedCms = CertificadosX509Lib.FirmaBytesMensaje(msgBytes, certFirmante);

                // Convierte a Base64
                cmsFirmadoBase64 = Convert.ToBase64String(encodedSignedCms);
            }
            catch (Exception exc)
            {
                throw new Exception("***Error FIRMANDO el LoginTicketRequest : " + exc.Message);
            }


            // PASO 3: LLAMA AL WEB SERVICE
            try
            {
                // Invoca al WSAA para obtener el Login Ticket Response
                if (_verboseMode)
                {
                    FuncionesComunes.AppendStrFile(ArchLog,
                        FuncionesComunes.Now() + "***Llamando al WSAA en URL: " + argUrlWsaa, 512);
                    FuncionesComunes.AppendStrFile(ArchLog, FuncionesComunes.Now() + "***Argumento en el request:",
                        512);
                    FuncionesComunes.AppendStrFile(ArchLog,
                        FuncionesComunes.Now() + "(" + cmsFirmadoBase64.Length + " caracteres)", 512);
                }

                // This is a static ServicePointManager setting, so it stays in place after this
                // call. The callback accepts a server certificate only when there are no SSL
                // policy errors.
                ServicePointManager.ServerCertificateValidationCallback = ValidaCertificados;
                // The named LoginCms endpoint configuration is used, with its address replaced by
                // the given URL.
                var servicioWsaa = new LoginCMSClient(LoginCMSClient.EndpointConfiguration.LoginCms, argUrlWsaa);
               
                // Blocks until the asynchronous call completes, so this method stays synchronous.
                var wsaaResponde = servicioWsaa.loginCmsAsync(cmsFirmadoBase64).GetAwaiter().GetResult();
                // loginCmsReturn is the response XML as a string, parsed in step 4.
                strResultado = wsaaResponde.loginCmsReturn;
                if (_verboseMode)
                {
                    FuncionesComunes.AppendStrFile(ArchLog,
                        FuncionesComunes.Now() + "***LoguinTicketResponse: ", 512);
                    FuncionesComunes.AppendStrFile(ArchLog,
                        FuncionesComunes.Now() + "(" + (strResultado ?? "").Length + " caracteres)", 512);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("***Error INVOCANDO al servicio WSAA : " + exc.Message);
            }


            // PASO 4: PROCESA EL LoginTicketResponse
            try
            {
                XmlLoginTicketResponse = new XmlDocument();
                XmlLoginTicketResponse.LoadXml(strResultado);
                // Same XPath lookups as the cache path. A missing node makes SelectSingleNode
                // return null, which fails on InnerText and is reported as an analysis error.
                UniqueId = uint.Parse(XmlLoginTicketResponse.SelectSingleNode("//uniqueId").InnerText);
                GenerationTime =
                    DateTime.Parse(XmlLoginTicketResponse.SelectSingleNode("//generationTime").InnerText);
                ExpirationTime =
                    DateTime.Parse(XmlLoginTicketResponse.SelectSingleNode("//expirationTime").InnerText);
                Sign = XmlLoginTicketResponse.SelectSingleNode("//sign").InnerText;
                // The cache file is overwritten only after all five values parse, so a later cache
                // read finds them.
                Token = XmlLoginTicketResponse.SelectSingleNode("//token").InnerText;

                // Guarda ticket a disco.
                XmlLoginTicketResponse.Save(archivoAuxiliar);
            }
            catch (Exception exc)
            {
                throw new Exception("***Error ANALIZANDO el LoginTicketResponse : " + exc.Message);
            }

            // Returns the raw response text, matching the early return of a valid cached ticket.
            return strResultado;
        }
    }
}
