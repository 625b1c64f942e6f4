/*
 * Runs one export invoice through the whole flow: a login ticket is obtained from LoginCms with
 * the pfx certificate, its password and the CUIT, and its Token, Sign and CUIT go into each
 * WSFEXv1 call over a WCF channel. The calls run in order: FEXDummy, last number and last Id,
 * authorization of the next invoice, then a read back of it. Each .Result blocks until its answer
 * arrives. Finally FEXDummy is called again through a SoapHttpClientProtocol proxy on the same
 * address.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using BE_Ws_Afip;
using WSFEXv1;

namespace Ejemplo
{
    // Uso: mono Ejemplo.exe <pfx> <password> <cuit> [prefix]
    public static class Program
    {
        public static void Main(string[] args)
        {
            var prefix = args.Length > 3 ? args[3] : "http://127.0.0.1:8930/";
            var ticket = new LoginTicket();
            ticket.ObtenerLoginTicketResponse("wsfex", prefix + "ws/services/LoginCms", File.ReadAllBytes(args[0]), false,
                args[2], args[1]);
            var auth = new ClsFEXAuthRequest { Token = ticket.Token, Sign = ticket.Sign, Cuit = long.Parse(args[2]) };

            var wsfex = new ChannelFactory<ServiceSoap>(new BasicHttpBinding(), prefix + "wsfexv1/service.asmx").CreateChannel();
            Console.WriteLine("FEXDummy: " + wsfex.FEXDummyAsync().Result.AppServer);

            // The new number is the last one authorized for point of sale 1 and type 19, plus one:
            // a last of 41 gives 42, so the request below must use the same point and type.
            var ultimo = wsfex.FEXGetLast_CMPAsync(new ClsFEX_LastCMP
                { Token = auth.Token, Sign = auth.Sign, Cuit = auth.Cuit, Pto_venta = 1, Cbte_Tipo = 19 }).Result;
            var cmp = new ClsFEXRequest
            {
                Id = wsfex.FEXGetLast_IDAsync(auth).Result.FEXResultGet.Id + 1, Fecha_cbte = DateTime.Today.ToString("yyyyMMdd"),
                Cbte_Tipo = 19, Punto_vta = 1, Cbte_nro = ultimo.FEXResult_LastCMP.Cbte_nro + 1, Tipo_expo = 1,
                Dst_cmp = 203, Cliente = "Cliente SA", Moneda_Id = "DOL", Imp_total = 100, Incoterms = "FOB", Idioma_cbte = 1,
                Items = new[] { new Item { Pro_ds = "Producto", Pro_qty = 1, Pro_umed = 7, Pro_total_item = 100 } }
            };
            var autorizado = wsfex.FEXAuthorizeAsync(auth, cmp).Result;
            // When FEXErr is set, its message is printed and FEXResultAuth is not read.
            Console.WriteLine(autorizado.FEXErr?.ErrMsg ?? $"Comprobante {cmp.Cbte_nro} autorizado, Cae {autorizado.FEXResultAuth.Cae}");
            var leido = wsfex.FEXGetCMPAsync(auth, new ClsFEXGetCMP { Cbte_tipo = 19, Punto_vta = 1, Cbte_nro = cmp.Cbte_nro }).Result;
            Console.WriteLine(leido.FEXErr?.ErrMsg ?? $"Leido: comprobante {leido.FEXResultGet.Cbte_nro}, Cae {leido.FEXResultGet.Cae}");

            // Same address as the channel above; FEXDummy is the only operation declared on this
            // proxy.
            var proxy = new ServiceProxy { Url = prefix + "wsfexv1/service.asmx" };
            Console.WriteLine("FEXDummy trazado en soap.log: " + proxy.FEXDummy().AppServer);
        }
    }

    [WebServiceBinding(Name = "ServiceSoap", Namespace = "http://ar.gov.afip.dif.fexv1/")]
    public class ServiceProxy : SoapHttpClientProtocol
    {
        [TraceExtension(Filename = "soap.log")]
        [SoapDocumentMethod("http://ar.gov.afip.dif.fexv1/FEXDummy", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DummyResponse FEXDummy() => (DummyResponse) Invoke("FEXDummy", new object[0])[0];
    }
}
