// Tipos de los mensajes de WSFEXv1, en el orden de sus elementos en el esquema
namespace WSFEXv1
{
    /// <summary>
    /// Credentials sent with each call. Token and Sign come from the login ticket, and Cuit is a
    /// long because an eleven-digit CUIT such as 20123456789 exceeds int's maximum of 2147483647.
    /// </summary>
    public class ClsFEXAuthRequest
    {
        public string Token { get; set; }
        public string Sign { get; set; }
        public long Cuit { get; set; }
    }

    /// <summary>
    /// Carries the same three credentials as ClsFEXAuthRequest in its own fields, plus the point of
    /// sale and type whose last number is wanted. Cbte_Tipo has a capital T, and under
    /// XmlSerializer's default naming the property name is the element name.
    /// </summary>
    public class ClsFEX_LastCMP
    {
        public string Token { get; set; }
        public string Sign { get; set; }
        public long Cuit { get; set; }
        public int Pto_venta { get; set; }
        public short Cbte_Tipo { get; set; }
    }

    /// <summary>
    /// An invoice to authorize. XmlSerializer always writes value-type fields, so unset ones go out
    /// as 0, while unset strings and arrays are left out. The example leaves Moneda_ctz at 0 this
    /// way.
    /// </summary>
    public class ClsFEXRequest
    {
        /// <summary>
        /// The example takes the last Id from FEXGetLast_ID and adds one, so 57 gives 58.
        /// AfipStandIn answers a repeated Id with the earlier result, marked Reproceso S.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// Date as text in yyyyMMdd form: eight digits with no separators.
        /// </summary>
        public string Fecha_cbte { get; set; }
        /// <summary>
        /// Capital T here, while ClsFEXGetCMPR and ClsFEXGetCMP use Cbte_tipo. AfipStandIn renames
        /// the element before it reads a request as ClsFEXGetCMPR.
        /// </summary>
        public short Cbte_Tipo { get; set; }
        public int Punto_vta { get; set; }
        /// <summary>
        /// Must follow the last number of the same point of sale and type; the example adds one to
        /// FEXGetLast_CMP's answer.
        /// </summary>
        public long Cbte_nro { get; set; }
        public short Tipo_expo { get; set; }
        public string Permiso_existente { get; set; }
        public Permiso[] Permisos { get; set; }
        public short Dst_cmp { get; set; }
        public string Cliente { get; set; }
        public long Cuit_pais_cliente { get; set; }
        public string Domicilio_cliente { get; set; }
        public string Id_impositivo { get; set; }
        public string Moneda_Id { get; set; }
        public decimal Moneda_ctz { get; set; }
        public string Obs_comerciales { get; set; }
        /// <summary>
        /// In the example this equals the single item's Pro_total_item, 100.
        /// </summary>
        public decimal Imp_total { get; set; }
        public string Obs { get; set; }
        public Cmp_asoc[] Cmps_asoc { get; set; }
        public string Forma_pago { get; set; }
        public string Incoterms { get; set; }
        public string Incoterms_Ds { get; set; }
        public short Idioma_cbte { get; set; }
        public Item[] Items { get; set; }
        public Opcional[] Opcionales { get; set; }
        public string Fecha_pago { get; set; }
    }

    /// <summary>
    /// Export permit together with the destination country code of the goods; Dst_merc is an int,
    /// so codes such as 203 travel as numbers.
    /// </summary>
    public class Permiso
    {
        public string Id_permiso { get; set; }
        public int Dst_merc { get; set; }
    }

    /// <summary>
    /// Reference to another invoice by its type, point of sale, number and issuer CUIT.
    /// </summary>
    public class Cmp_asoc
    {
        public short Cbte_tipo { get; set; }
        public int Cbte_punto_vta { get; set; }
        public long Cbte_nro { get; set; }
        public long Cbte_cuit { get; set; }
    }

    /// <summary>
    /// Line of an invoice; Pro_umed holds a unit code as an int, such as 7 in the example.
    /// </summary>
    public class Item
    {
        public string Pro_codigo { get; set; }
        public string Pro_ds { get; set; }
        public decimal Pro_qty { get; set; }
        public int Pro_umed { get; set; }
        public decimal Pro_precio_uni { get; set; }
        public decimal Pro_bonificacion { get; set; }
        public decimal Pro_total_item { get; set; }
    }

    /// <summary>
    /// Optional datum as an Id and Valor pair, both strings, while ClsFEXResponse_Opc lists Opc_Id
    /// as a short.
    /// </summary>
    public class Opcional
    {
        public string Id { get; set; }
        public string Valor { get; set; }
    }

    /// <summary>
    /// Key of one authorized invoice: its type, point of sale and number taken together.
    /// </summary>
    public class ClsFEXGetCMP
    {
        public short Cbte_tipo { get; set; }
        public int Punto_vta { get; set; }
        public long Cbte_nro { get; set; }
    }

    /// <summary>
    /// Error part of each response wrapper. When this is present, the example prints ErrMsg instead
    /// of reading the result.
    /// </summary>
    public class ClsFEXErr
    {
        public int ErrCode { get; set; }
        public string ErrMsg { get; set; }
    }

    public class ClsFEXEvents
    {
        public int EventCode { get; set; }
        public string EventMsg { get; set; }
    }

    /// <summary>
    /// The response wrappers share one layout: the result first, then FEXErr and FEXEvents.
    /// AfipStandIn fills the first property by position and FEXErr by name, so a new wrapper must
    /// keep its result first.
    /// </summary>
    public class FEXResponseAuthorize
    {
        public ClsFEXOutAuthorize FEXResultAuth { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    /// <summary>
    /// Outcome of an authorization; Cae, its expiry and the invoice date come back as strings.
    /// AfipStandIn sets Reproceso to N on the first authorization of an Id and to S on a repeat.
    /// </summary>
    public class ClsFEXOutAuthorize
    {
        public long Id { get; set; }
        public long Cuit { get; set; }
        public short Cbte_tipo { get; set; }
        public int Punto_vta { get; set; }
        public long Cbte_nro { get; set; }
        public string Cae { get; set; }
        public string Fch_venc_Cae { get; set; }
        public string Fch_cbte { get; set; }
        public string Resultado { get; set; }
        public string Reproceso { get; set; }
        public string Motivos_Obs { get; set; }
    }

    public class FEXGetCMPResponse
    {
        public ClsFEXGetCMPR FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    /// <summary>
    /// Invoice as read back: the ClsFEXRequest fields in the same order, with Cbte_tipo in lower
    /// case, and the CAE fields inserted between Items and Opcionales.
    /// </summary>
    public class ClsFEXGetCMPR
    {
        public long Id { get; set; }
        public string Fecha_cbte { get; set; }
        public short Cbte_tipo { get; set; }
        public int Punto_vta { get; set; }
        public long Cbte_nro { get; set; }
        public short Tipo_expo { get; set; }
        public string Permiso_existente { get; set; }
        public Permiso[] Permisos { get; set; }
        public short Dst_cmp { get; set; }
        public string Cliente { get; set; }
        public long Cuit_pais_cliente { get; set; }
        public string Domicilio_cliente { get; set; }
        public string Id_impositivo { get; set; }
        public string Moneda_Id { get; set; }
        public decimal Moneda_ctz { get; set; }
        public string Obs_comerciales { get; set; }
        public decimal Imp_total { get; set; }
        public string Obs { get; set; }
        public Cmp_asoc[] Cmps_asoc { get; set; }
        public string Forma_pago { get; set; }
        public string Incoterms { get; set; }
        public string Incoterms_Ds { get; set; }
        public short Idioma_cbte { get; set; }
        public Item[] Items { get; set; }
        public string Fecha_cbte_cae { get; set; }
        public string Fch_venc_Cae { get; set; }
        public string Cae { get; set; }
        public string Resultado { get; set; }
        public string Motivos_Obs { get; set; }
        public Opcional[] Opcionales { get; set; }
        public string Fecha_pago { get; set; }
    }

    public class FEXResponseLast_CMP
    {
        public ClsFEX_LastCMP_Response FEXResult_LastCMP { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    /// <summary>
    /// AfipStandIn returns Cbte_nro 0 when nothing was authorized for that point and type, so the
    /// example's next number starts at 1.
    /// </summary>
    public class ClsFEX_LastCMP_Response
    {
        public long Cbte_nro { get; set; }
        public string Cbte_fecha { get; set; }
    }

    /// <summary>
    /// Three status strings; AfipStandIn answers OK in each.
    /// </summary>
    public class DummyResponse
    {
        public string AppServer { get; set; }
        public string DbServer { get; set; }
        public string AuthServer { get; set; }
    }

    public class FEXResponse_Ctz
    {
        public ClsFEXResponse_Ctz FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    /// <summary>
    /// Mon_ctz is a decimal here, while ClsFEXResponse_Mon_CON_Cotizacion carries its rate as a
    /// string.
    /// </summary>
    public class ClsFEXResponse_Ctz
    {
        public decimal Mon_ctz { get; set; }
        public string Mon_fecha { get; set; }
    }

    public class FEXResponse_LastID
    {
        public ClsFEXResponse_LastID FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    public class ClsFEXResponse_LastID
    {
        public long Id { get; set; }
    }

    public class FEXResponse_CheckPermiso
    {
        public ClsFEXResponse_CheckPermiso FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    public class ClsFEXResponse_CheckPermiso
    {
        public string Status { get; set; }
    }

    public class FEXResponse_Cbte_Tipo
    {
        public ClsFEXResponse_Cbte_Tipo[] FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    /// <summary>
    /// Parameter rows start with a code and then a description. AfipStandIn fills the first two
    /// properties by position from its tables, and any property ending in vig_hasta by name, so
    /// these two must stay first.
    /// </summary>
    public class ClsFEXResponse_Cbte_Tipo
    {
        public short Cbte_Id { get; set; }
        public string Cbte_Ds { get; set; }
        public string Cbte_vig_desde { get; set; }
        public string Cbte_vig_hasta { get; set; }
    }

    public class FEXResponse_Tex
    {
        public ClsFEXResponse_Tex[] FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    public class ClsFEXResponse_Tex
    {
        public short Tex_Id { get; set; }
        public string Tex_Ds { get; set; }
        public string Tex_vig_desde { get; set; }
        public string Tex_vig_hasta { get; set; }
    }

    public class FEXResponse_Inc
    {
        public ClsFEXResponse_Inc[] FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    public class ClsFEXResponse_Inc
    {
        public string Inc_Id { get; set; }
        public string Inc_Ds { get; set; }
        public string Inc_vig_desde { get; set; }
        public string Inc_vig_hasta { get; set; }
    }

    public class FEXResponse_Idi
    {
        public ClsFEXResponse_Idi[] FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    public class ClsFEXResponse_Idi
    {
        public short Idi_Id { get; set; }
        public string Idi_Ds { get; set; }
        public string Idi_vig_desde { get; set; }
        public string Idi_vig_hasta { get; set; }
    }

    public class FEXResponse_Umed
    {
        public ClsFEXResponse_UMed[] FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    public class ClsFEXResponse_UMed
    {
        public short Umed_Id { get; set; }
        public string Umed_Ds { get; set; }
        public string Umed_vig_desde { get; set; }
        public string Umed_vig_hasta { get; set; }
    }

    public class FEXResponse_DST_pais
    {
        public ClsFEXResponse_DST_pais[] FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    public class ClsFEXResponse_DST_pais
    {
        public string DST_Codigo { get; set; }
        public string DST_Ds { get; set; }
    }

    public class FEXResponse_DST_cuit
    {
        public ClsFEXResponse_DST_cuit[] FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    /// <summary>
    /// DST_CUIT is a long because these CUITs have eleven digits, such as 50000000016 in
    /// AfipStandIn's table.
    /// </summary>
    public class ClsFEXResponse_DST_cuit
    {
        public long DST_CUIT { get; set; }
        public string DST_Ds { get; set; }
    }

    public class FEXResponse_Mon
    {
        public ClsFEXResponse_Mon[] FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    public class ClsFEXResponse_Mon
    {
        public string Mon_Id { get; set; }
        public string Mon_Ds { get; set; }
        public string Mon_vig_desde { get; set; }
        public string Mon_vig_hasta { get; set; }
    }

    public class FEXResponse_Mon_CON_COTIZACION
    {
        public ClsFEXResponse_Mon_CON_Cotizacion[] FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    public class ClsFEXResponse_Mon_CON_Cotizacion
    {
        public string Mon_Id { get; set; }
        public string Mon_Ds { get; set; }
        public string Mon_ctz { get; set; }
        public string Fecha_ctz { get; set; }
    }

    public class FEXResponse_PtoVenta
    {
        public ClsFEXResponse_PtoVenta[] FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    /// <summary>
    /// Pve_Nro is an int, while Pve_Bloqueado and Pve_FchBaja are strings; AfipStandIn sends N and
    /// NULL in them.
    /// </summary>
    public class ClsFEXResponse_PtoVenta
    {
        public int Pve_Nro { get; set; }
        public string Pve_Bloqueado { get; set; }
        public string Pve_FchBaja { get; set; }
    }

    public class FEXResponse_Opc
    {
        public ClsFEXResponse_Opc[] FEXResultGet { get; set; }
        public ClsFEXErr FEXErr { get; set; }
        public ClsFEXEvents FEXEvents { get; set; }
    }

    public class ClsFEXResponse_Opc
    {
        public short Opc_Id { get; set; }
        public string Opc_Ds { get; set; }
        public string Opc_vig_desde { get; set; }
        public string Opc_vig_hasta { get; set; }
    }
}
