/*
 * xUnit tests for the WSAA login ticket class, the CTripleDES helper, the WSFEXv1 SOAP operations
 * and a SOAP trace extension, all run against a local server. Static fields start that server,
 * open one WCF channel and load the signing certificate once per test class, and every test shares
 * them. Ticket tests rely on the cached ticket file kept per CUIT under LOCAL_PATH, so each test
 * uses its own CUIT to keep their files apart. Each asynchronous call is waited on with .Result.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using Comunes;
using WSFEXv1;
using Xunit;

namespace BE_Ws_Afip.Tests
{
    // Corre contra AfipStandIn, que reemplaza a los servidores de AFIP
    public class Pruebas
    {
        private const string Prefix = "http://127.0.0.1:8931/";
        /// <summary>
        /// Static initializers run in textual order, so the server is started before the channel
        /// and certificate fields are set; the returned object is held only so that the call runs.
        /// </summary>
        private static readonly object Servidor = AfipStandIn.Program.Iniciar(Prefix);
        private static readonly ServiceSoap Wsfex =
            new ChannelFactory<ServiceSoap>(new BasicHttpBinding(), Prefix + "wsfexv1/service.asmx").CreateChannel();
        /// <summary>
        /// The certificate is read during type initialization, so a missing prueba.pfx makes every
        /// test in the class fail.
        /// </summary>
        private static readonly byte[] Pfx = File.ReadAllBytes(FuncionesComunes.LOCAL_PATH + "prueba.pfx");

        /// <summary>
        /// Tests delete or overwrite this per-CUIT file to decide whether the next ticket request
        /// has to contact WSAA.
        /// </summary>
        private static string ArchivoTa(string cuit) => FuncionesComunes.LOCAL_PATH + "TA_wsfex_" + cuit;

        /// <summary>
        /// The URL defaults to the local LoginCms endpoint, and a test can pass an address where
        /// nothing listens to prove a cached ticket was used.
        /// </summary>
        private static LoginTicket Ticket(string cuit, string servicio = "wsfex", string url = Prefix + "ws/services/LoginCms")
        {
            var ticket = new LoginTicket { ArchLog = FuncionesComunes.LOCAL_PATH + "wsaa.log" };
            ticket.ObtenerLoginTicketResponse(servicio, url, Pfx, true, cuit, "prueba");
            return ticket;
        }

        [Fact]
        public void TripleDesCifraYDescifraConSuClave()
        {
            // TripleDES needs a 24-byte key and an 8-byte IV, which is why the ASCII strings have
            // exactly those lengths.
            var des = new CTripleDES(Encoding.ASCII.GetBytes("012345678901234567890123"), Encoding.ASCII.GetBytes("abcdefgh"));
            var cifrado = des.Encrypt("Factura de exportación");
            Assert.Equal("Factura de exportación", des.Decrypt(cifrado));
            Assert.Equal(new byte[] { 1, 2, 3 }, des.Decrypt(des.Encrypt(new byte[] { 1, 2, 3 })));
            var otra = new CTripleDES(Encoding.ASCII.GetBytes("ABCDEFGHIJKLMNOPQRSTUVWX"), Encoding.ASCII.GetBytes("abcdefgh"));
            // The same IV with a different key must not yield the text; ThrowsAny also accepts
            // subclasses of CryptographicException.
            Assert.ThrowsAny<CryptographicException>(() => otra.Decrypt(cifrado));
        }

        [Fact]
        public void ObtieneGuardaYReusaElTicket()
        {
            // Removing both the cached ticket and the log makes this call fetch a new ticket and
            // write a fresh log.
            File.Delete(ArchivoTa("20000000001"));
            File.Delete(FuncionesComunes.LOCAL_PATH + "wsaa.log");
            var ticket = Ticket("20000000001");
            Assert.NotEmpty(ticket.Token);
            Assert.NotEmpty(ticket.Sign);
            // The new ticket has to be valid for more than eleven hours from now.
            Assert.True(ticket.ExpirationTime > DateTime.Now.AddHours(11));
            Assert.Contains(ticket.Token, File.ReadAllText(ArchivoTa("20000000001")));
            Assert.Contains("***Firmando con: ", File.ReadAllText(FuncionesComunes.LOCAL_PATH + "wsaa.log"));

            // Un ticket guardado se reusa sin llamar al WSAA
            Assert.Equal(ticket.Token, Ticket("20000000001", url: "http://127.0.0.1:1/").Token);
        }

        [Fact]
        public void RenuevaElTicketConMenosDeUnaHora()
        {
            File.Delete(ArchivoTa("20000000002"));
            var viejo = Ticket("20000000002");
            // The cached expiration is set to 50 minutes ahead, in the sortable "s" format, and
            // saved, so the next request sees less than an hour left and must fetch a new token.
            viejo.XmlLoginTicketResponse.SelectSingleNode("//expirationTime").InnerText = DateTime.Now.AddMinutes(50).ToString("s");
            viejo.XmlLoginTicketResponse.Save(ArchivoTa("20000000002"));
            var nuevo = Ticket("20000000002");
            Assert.NotEqual(viejo.Token, nuevo.Token);
            Assert.True(nuevo.ExpirationTime > DateTime.Now.AddHours(11));
        }

        [Fact]
        public void ErroresDelTicket()
        {
            // A cache file that isn't XML must end in the open error, not be silently replaced.
            File.WriteAllText(ArchivoTa("20000000003"), "no es xml");
            Assert.StartsWith("***Error al abrir", Assert.Throws<Exception>(() => Ticket("20000000003")).Message);
            // CUIT 20000000004 has no cache file, so requesting the wsfe service reaches WSAA, and
            // that call must fail with the invoking error.
            Assert.StartsWith("***Error INVOCANDO", Assert.Throws<Exception>(() => Ticket("20000000004", "wsfe")).Message);
        }

        [Fact]
        public void AutorizaYLeeUnComprobanteDeExportacion()
        {
            var ticket = Ticket("20000000005");
            var auth = new ClsFEXAuthRequest { Token = ticket.Token, Sign = ticket.Sign, Cuit = 20000000005 };
            var ultimo = new ClsFEX_LastCMP { Token = ticket.Token, Sign = ticket.Sign, Pto_venta = 5, Cbte_Tipo = 19 };
            // The next voucher number is the last one plus one, so if the server reports 7, this
            // test authorizes 8.
            var nro = Wsfex.FEXGetLast_CMPAsync(ultimo).Result.FEXResult_LastCMP.Cbte_nro + 1;
            var cmp = new ClsFEXRequest
            {
                Id = Wsfex.FEXGetLast_IDAsync(auth).Result.FEXResultGet.Id + 1, Fecha_cbte = "20261213", Cbte_Tipo = 19,
                Punto_vta = 5, Cbte_nro = nro, Cliente = "Cliente SA", Items = new[] { new Item { Pro_ds = "Producto" } }
            };
            // The request Id is also the last Id plus one; the result "A" and a 14-character CAE
            // show approval.
            var autorizado = Wsfex.FEXAuthorizeAsync(auth, cmp).Result.FEXResultAuth;
            Assert.Equal("A", autorizado.Resultado);
            Assert.Equal(14, autorizado.Cae.Length);

            var leido = Wsfex.FEXGetCMPAsync(auth, new ClsFEXGetCMP { Cbte_tipo = 19, Punto_vta = 5, Cbte_nro = nro }).Result.FEXResultGet;
            Assert.Equal(autorizado.Cae, leido.Cae);
            Assert.Equal("Producto", leido.Items.Single().Pro_ds);
            // After approval the last number and last Id must equal the values just sent.
            Assert.Equal(nro, Wsfex.FEXGetLast_CMPAsync(ultimo).Result.FEXResult_LastCMP.Cbte_nro);
            Assert.Equal(cmp.Id, Wsfex.FEXGetLast_IDAsync(auth).Result.FEXResultGet.Id);
            Assert.Contains(Wsfex.FEXGetPARAM_PtoVentaAsync(auth).Result.FEXResultGet, p => p.Pve_Nro == 5);

            // Un numero que no es el siguiente vuelve como FEXErr
            cmp.Id++;
            // Only Id was raised, so Cbte_nro still holds the number already approved (8 in the
            // example), and the server answers with error 1535 inside FEXErr, not by throwing.
            Assert.Equal(1535, Wsfex.FEXAuthorizeAsync(auth, cmp).Result.FEXErr.ErrCode);
        }

        [Fact]
        public void ParametrosCotizacionesPermisoYEstado()
        {
            var ticket = Ticket("20000000006");
            var auth = new ClsFEXAuthRequest { Token = ticket.Token, Sign = ticket.Sign, Cuit = 20000000006 };
            // Reflection selects every FEXGetPARAM_ method that takes only the auth argument,
            // leaving out PtoVenta, which the other test checks.
            foreach (var tabla in typeof(ServiceSoap).GetMethods().Where(m => m.Name.StartsWith("FEXGetPARAM_") &&
                         m.GetParameters().Length == 1 && m.Name != "FEXGetPARAM_PtoVentaAsync"))
            {
                // Each method returns a different Task type, so dynamic is used to read Result and
                // FEXResultGet without naming them.
                var respuesta = ((dynamic) tabla.Invoke(Wsfex, new object[] { auth })).Result;
                Assert.NotEmpty((Array) respuesta.FEXResultGet);
            }
            Assert.True(Wsfex.FEXGetPARAM_CtzAsync(auth, "DOL").Result.FEXResultGet.Mon_ctz > 0);
            Assert.Contains(Wsfex.FEXGetPARAM_MON_CON_COTIZACIONAsync(auth, "20261213").Result.FEXResultGet, m => m.Mon_Id == "060");
            Assert.Equal("OK", Wsfex.FEXCheck_PermisoAsync(auth, "09001EC01000001A", 203).Result.FEXResultGet.Status);
            Assert.Equal("OK", Wsfex.FEXDummyAsync().Result.AppServer);
        }

        /// <summary>
        /// This ASMX-style client exists so TraceExtension can be attached to a call, and the WCF
        /// channel has no such attribute.
        /// </summary>
        [WebServiceBinding(Name = "ServiceSoap", Namespace = "http://ar.gov.afip.dif.fexv1/")]
        public class ServiceProxy : SoapHttpClientProtocol
        {
            /// <summary>
            /// traza.log is a relative path, so it is written to the test's working directory.
            /// </summary>
            [TraceExtension(Filename = "traza.log")]
            [SoapDocumentMethod("http://ar.gov.afip.dif.fexv1/FEXDummy", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
            public DummyResponse FEXDummy() => (DummyResponse) Invoke("FEXDummy", new object[0])[0];
        }

        [Fact]
        public void TraceExtensionRegistraPedidoYRespuesta()
        {
            // Deleting the log first means its contents can only come from this single FEXDummy
            // call.
            File.Delete("traza.log");
            Assert.Equal("OK", new ServiceProxy { Url = Prefix + "wsfexv1/service.asmx" }.FEXDummy().DbServer);
            var log = File.ReadAllText("traza.log");
            Assert.Contains("Request", log);
            Assert.Contains("<FEXDummy ", log);
            Assert.Contains("<FEXDummyResult", log);
        }
    }
}
