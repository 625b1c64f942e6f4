// Stand-in for AFIP's WSAA (LoginCms) and WSFEXv1 servers, for tests and the example; not AFIP's service.
// Every answer is computed from the request; invoices are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using WSFEXv1;

namespace AfipStandIn
{
    public static class Program
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Wsaa = "http://wsaa.view.sua.dvadac.desein.afip.gov";
        private static readonly XNamespace Fex = "http://ar.gov.afip.dif.fexv1/";
        /// <summary>
        /// Invoices live only in these in-memory collections, so a restart empties them and
        /// numbering starts again at 1, unlike AFIP's WSFEXv1, which keeps authorized invoices.
        /// </summary>
        private static readonly Dictionary<long, ClsFEXOutAuthorize> Autorizados = new Dictionary<long, ClsFEXOutAuthorize>();
        private static readonly List<ClsFEXGetCMPR> Comprobantes = new List<ClsFEXGetCMPR>();

        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8930/";
            Iniciar(prefix);
            Console.WriteLine("AfipStandIn en " + prefix + "ws/services/LoginCms y " + prefix + "wsfexv1/service.asmx");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Iniciar(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var ctx = await listener.GetContextAsync();
                    _ = Task.Run(() => Atender(ctx));
                }
            });
            return listener;
        }

        private static void Atender(HttpListenerContext ctx)
        {
            var op = XDocument.Load(ctx.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
            XElement respuesta;
            try
            {
                lock (Comprobantes)
                    respuesta = ctx.Request.Url.AbsolutePath.EndsWith("/LoginCms") ? LoginCms(op) : Wsfex(op);
            }
            catch (Exception exc)
            {
                ctx.Response.StatusCode = 500;
                respuesta = new XElement(Soap + "Fault", new XElement("faultcode",
                    new XAttribute(XNamespace.Xmlns + "ns1", "http://xml.apache.org/axis/"), "ns1:" + exc.Message),
                    new XElement("faultstring", exc.Message));
            }
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            new XDocument(new XElement(Soap + "Envelope", new XElement(Soap + "Body", respuesta))).Save(ctx.Response.OutputStream);
            ctx.Response.Close();
        }

        private static XElement LoginCms(XElement op)
        {
            var cms = new SignedCms();
            cms.Decode(Convert.FromBase64String(op.Element(Wsaa + "in0").Value));
            try
            {
                // CheckSignature(true) verifies only the signature, not who issued the
                // certificate, so a self-signed certificate logs in here, unlike AFIP's WSAA,
                // which requires a certificate it issued.
                cms.CheckSignature(true);
            }
            catch (CryptographicException)
            {
                throw new Exception("cms.sign.invalid");
            }
            var tra = XElement.Parse(Encoding.UTF8.GetString(cms.ContentInfo.Content));
            var servicio = tra.Element("service").Value;
            // Only the service wsfex is accepted here, unlike AFIP's WSAA, which issues tickets
            // for other services too.
            if (servicio != "wsfex")
                throw new Exception("wsn.notFound");
            var ahora = DateTime.Now;
            var header = tra.Element("header");
            if (ahora < (DateTime) header.Element("generationTime") || ahora > (DateTime) header.Element("expirationTime"))
                throw new Exception("xml.generationTime.invalid");
            var firmante = cms.SignerInfos[0].Certificate.Subject;
            var sso = new XElement("sso", new XAttribute("version", "2.0"),
                new XElement("id", new XAttribute("service", servicio), new XAttribute("dest", firmante),
                    new XAttribute("unique_id", Guid.NewGuid())));
            var token = Convert.ToBase64String(Encoding.UTF8.GetBytes(sso.ToString(SaveOptions.DisableFormatting)));
            var ta = new XElement("loginTicketResponse", new XAttribute("version", "1.0"),
                new XElement("header", new XElement("source", "CN=AfipStandIn"), new XElement("destination", firmante),
                    new XElement("uniqueId", (uint) ahora.Ticks),
                    new XElement("generationTime", ahora.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz")),
                    new XElement("expirationTime", ahora.AddHours(12).ToString("yyyy-MM-ddTHH:mm:ss.fffzzz"))),
                new XElement("credentials", new XElement("token", token), new XElement("sign", Firma(token))));
            return new XElement(Wsaa + "loginCmsResponse", new XElement(Wsaa + "loginCmsReturn",
                "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + ta.ToString(SaveOptions.DisableFormatting)));
        }

        private static string Firma(string token) =>
            Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(token)));

        private static XmlSerializer Serializador(Type tipo, string raiz) =>
            new XmlSerializer(tipo, null, new Type[0], new XmlRootAttribute(raiz), Fex.NamespaceName);

        private static T Leer<T>(XElement elemento) => (T) Serializador(typeof(T), elemento.Name.LocalName).Deserialize(elemento.CreateReader());

        private static ClsFEXErr Error(int codigo, string mensaje) => new ClsFEXErr { ErrCode = codigo, ErrMsg = mensaje };

        private static XElement Wsfex(XElement op)
        {
            var nombre = op.Name.LocalName;
            var tipo = typeof(ServiceSoap).GetMethod(nombre + "Async").ReturnType.GetGenericArguments()[0];
            var auth = op.Element(Fex + "Auth");
            // Only a Sign that matches the Token is checked here, not the ticket's expiry or the
            // Cuit, unlike AFIP's WSFEXv1, which rejects expired tickets.
            var valor = nombre == "FEXDummy" || auth?.Element(Fex + "Sign")?.Value == Firma(auth?.Element(Fex + "Token")?.Value ?? "")
                ? Responder(nombre, op, tipo.GetProperties()[0].PropertyType)
                : Error(1000, "Usuario no autorizado a realizar esta operacion");
            // La respuesta lleva el resultado en su primer elemento, o el error en FEXErr
            var resultado = tipo.IsInstanceOfType(valor) ? valor : Activator.CreateInstance(tipo);
            if (resultado != valor)
                (valor is ClsFEXErr ? tipo.GetProperty("FEXErr") : tipo.GetProperties()[0]).SetValue(resultado, valor);
            var respuesta = new XDocument();
            using (var writer = respuesta.CreateWriter())
                Serializador(tipo, nombre + "Result").Serialize(writer, resultado);
            return new XElement(Fex + (nombre + "Response"), respuesta.Root);
        }

        private static object Responder(string nombre, XElement op, Type tipoResultado)
        {
            var hoy = DateTime.Today.ToString("yyyyMMdd");
            if (Tablas.TryGetValue(nombre.Replace("FEXGetPARAM_", ""), out var valores))
            {
                var tipoFila = tipoResultado.GetElementType();
                var campos = tipoFila.GetProperties();
                var filas = Array.CreateInstance(tipoFila, valores.Length / 2);
                for (var i = 0; i < filas.Length; i++)
                {
                    var fila = Activator.CreateInstance(tipoFila);
                    campos[0].SetValue(fila, Convert.ChangeType(valores[2 * i], campos[0].PropertyType));
                    campos[1].SetValue(fila, valores[2 * i + 1]);
                    campos.FirstOrDefault(c => c.Name.EndsWith("vig_hasta"))?.SetValue(fila, "NULL");
                    filas.SetValue(fila, i);
                }
                return filas;
            }
            switch (nombre)
            {
                case "FEXAuthorize":
                    // El comprobante se lee como ClsFEXGetCMPR, que difiere de ClsFEXRequest solo en Cbte_tipo
                    var xmlCmp = op.Element(Fex + "Cmp");
                    xmlCmp.Element(Fex + "Cbte_Tipo").Name = Fex + "Cbte_tipo";
                    var cmp = Leer<ClsFEXGetCMPR>(xmlCmp);
                    if (Autorizados.TryGetValue(cmp.Id, out var previo))
                    {
                        previo.Reproceso = "S";
                        return previo;
                    }
                    // Only a repeated Id and a consecutive number are checked here, while AFIP's
                    // WSFEXv1 also validates the other fields of the invoice.
                    if (cmp.Cbte_nro != (Ultimo(cmp.Punto_vta, cmp.Cbte_tipo)?.Cbte_nro ?? 0) + 1)
                        return Error(1535, "Cbte_nro no es el siguiente del punto de venta y tipo");
                    cmp.Cae = DateTime.Now.Ticks.ToString().Substring(4);
                    cmp.Fch_venc_Cae = DateTime.Today.AddDays(10).ToString("yyyyMMdd");
                    cmp.Fecha_cbte_cae = hoy;
                    cmp.Resultado = "A";
                    Comprobantes.Add(cmp);
                    return Autorizados[cmp.Id] = new ClsFEXOutAuthorize
                    {
                        Id = cmp.Id, Cuit = Leer<ClsFEXAuthRequest>(op.Element(Fex + "Auth")).Cuit, Cbte_tipo = cmp.Cbte_tipo,
                        Punto_vta = cmp.Punto_vta, Cbte_nro = cmp.Cbte_nro, Cae = cmp.Cae, Fch_venc_Cae = cmp.Fch_venc_Cae,
                        Fch_cbte = cmp.Fecha_cbte, Resultado = "A", Reproceso = "N"
                    };
                case "FEXGetCMP":
                    var pedido = Leer<ClsFEXGetCMP>(op.Element(Fex + "Cmp"));
                    return (object) Comprobantes.FirstOrDefault(c => c.Cbte_tipo == pedido.Cbte_tipo &&
                        c.Punto_vta == pedido.Punto_vta && c.Cbte_nro == pedido.Cbte_nro) ?? Error(1020, "Comprobante inexistente");
                case "FEXGetLast_CMP":
                    var pedidoUltimo = Leer<ClsFEX_LastCMP>(op.Element(Fex + "Auth"));
                    var ultimo = Ultimo(pedidoUltimo.Pto_venta, pedidoUltimo.Cbte_Tipo);
                    return new ClsFEX_LastCMP_Response { Cbte_nro = ultimo?.Cbte_nro ?? 0, Cbte_fecha = ultimo?.Fecha_cbte };
                case "FEXGetLast_ID":
                    return new ClsFEXResponse_LastID { Id = Autorizados.Keys.DefaultIfEmpty().Max() };
                case "FEXGetPARAM_PtoVenta":
                    // The points of sale here are taken from the stored invoices, not from those
                    // registered for the CUIT as in AFIP's service.
                    return Comprobantes.Select(c => c.Punto_vta).Distinct()
                        .Select(p => new ClsFEXResponse_PtoVenta { Pve_Nro = p, Pve_Bloqueado = "N", Pve_FchBaja = "NULL" }).ToArray();
                case "FEXGetPARAM_Ctz":
                    // Rates come from a fixed table here, unlike AFIP's, which follow the
                    // published rates.
                    return Cotizaciones.TryGetValue(op.Element(Fex + "Mon_id")?.Value ?? "", out var ctz)
                        ? new ClsFEXResponse_Ctz { Mon_ctz = ctz, Mon_fecha = hoy }
                        : (object) Error(1800, "Moneda inexistente o sin cotizacion");
                case "FEXGetPARAM_MON_CON_COTIZACION":
                    return Cotizaciones.Select(c => new ClsFEXResponse_Mon_CON_Cotizacion
                    {
                        Mon_Id = c.Key, Mon_Ds = (string) Tablas["MON"][Array.IndexOf(Tablas["MON"], c.Key) + 1],
                        Mon_ctz = c.Value.ToString(), Fecha_ctz = op.Element(Fex + "Fecha_CTZ")?.Value
                    }).ToArray();
                case "FEXCheck_Permiso":
                    // The status here depends only on the ID's length and the country's position
                    // in the table, not on customs records as in AFIP's service.
                    var pais = Array.IndexOf(Tablas["DST_pais"], int.Parse(op.Element(Fex + "Dst_merc").Value));
                    return new ClsFEXResponse_CheckPermiso
                        { Status = op.Element(Fex + "ID_Permiso")?.Value.Length == 16 && pais % 2 == 0 ? "OK" : "NO" };
                default:
                    return new DummyResponse { AppServer = "OK", DbServer = "OK", AuthServer = "OK" };
            }
        }

        // Filas reales de las tablas de parametros: codigo y descripcion
        private static readonly Dictionary<string, object[]> Tablas = new Dictionary<string, object[]>
        {
            ["Cbte_Tipo"] = new object[]
            {
                19, "Facturas de Exportación", 20, "Nota de Débito por Operaciones con el Exterior",
                21, "Nota de Crédito por Operaciones con el Exterior"
            },
            ["Tipo_Expo"] = new object[] { 1, "Exportación definitiva de Bienes", 2, "Servicios", 4, "Otros" },
            ["Incoterms"] = new object[] { "EXW", "EXW", "FOB", "FOB", "CIF", "CIF" },
            ["Idiomas"] = new object[] { 1, "Español", 2, "Inglés", 3, "Portugués" },
            ["UMed"] = new object[] { 1, "kilogramos", 7, "unidades", 99, "bonificación" },
            ["DST_pais"] = new object[] { 200, "ARGENTINA", 203, "BRASIL", 212, "ESTADOS UNIDOS" },
            ["DST_CUIT"] = new object[] { 50000000016, "URUGUAY - Persona Física", 55000000050, "BRASIL - Persona Jurídica" },
            ["MON"] = new object[] { "PES", "Pesos Argentinos", "DOL", "Dólar Estadounidense", "060", "Euro" },
            ["Opcionales"] = new object[] { 2401, "documento de exportación simplificada", 2402, "monto FOB" }
        };

        private static readonly Dictionary<string, decimal> Cotizaciones = new Dictionary<string, decimal> { ["PES"] = 1, ["DOL"] = 1050.5m, ["060"] = 1140.25m };

        // Los numeros se autorizan en orden: el ultimo guardado es el mayor
        private static ClsFEXGetCMPR Ultimo(int puntoVenta, short tipo) =>
            Comprobantes.LastOrDefault(c => c.Punto_vta == puntoVenta && c.Cbte_tipo == tipo);
    }
}
