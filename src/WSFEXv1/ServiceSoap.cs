using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace WSFEXv1
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [ServiceContract(Namespace = "http://ar.gov.afip.dif.fexv1/", ConfigurationName = "WSFEXv1.ServiceSoap")]
    public interface ServiceSoap
    {
        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXAuthorize", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponseAuthorize> FEXAuthorizeAsync(ClsFEXAuthRequest Auth, ClsFEXRequest Cmp);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetCMP", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXGetCMPResponse> FEXGetCMPAsync(ClsFEXAuthRequest Auth, ClsFEXGetCMP Cmp);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetPARAM_Cbte_Tipo", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_Cbte_Tipo> FEXGetPARAM_Cbte_TipoAsync(ClsFEXAuthRequest Auth);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetPARAM_Tipo_Expo", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_Tex> FEXGetPARAM_Tipo_ExpoAsync(ClsFEXAuthRequest Auth);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetPARAM_Incoterms", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_Inc> FEXGetPARAM_IncotermsAsync(ClsFEXAuthRequest Auth);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetPARAM_Idiomas", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_Idi> FEXGetPARAM_IdiomasAsync(ClsFEXAuthRequest Auth);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetPARAM_UMed", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_Umed> FEXGetPARAM_UMedAsync(ClsFEXAuthRequest Auth);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetPARAM_DST_pais", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_DST_pais> FEXGetPARAM_DST_paisAsync(ClsFEXAuthRequest Auth);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetPARAM_DST_CUIT", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_DST_cuit> FEXGetPARAM_DST_CUITAsync(ClsFEXAuthRequest Auth);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetPARAM_MON", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_Mon> FEXGetPARAM_MONAsync(ClsFEXAuthRequest Auth);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetPARAM_MON_CON_COTIZACION", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_Mon_CON_COTIZACION> FEXGetPARAM_MON_CON_COTIZACIONAsync(ClsFEXAuthRequest Auth, string Fecha_CTZ);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetLast_CMP", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponseLast_CMP> FEXGetLast_CMPAsync(ClsFEX_LastCMP Auth);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXDummy", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<DummyResponse> FEXDummyAsync();

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetPARAM_Ctz", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_Ctz> FEXGetPARAM_CtzAsync(ClsFEXAuthRequest Auth, string Mon_id);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetLast_ID", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_LastID> FEXGetLast_IDAsync(ClsFEXAuthRequest Auth);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetPARAM_PtoVenta", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_PtoVenta> FEXGetPARAM_PtoVentaAsync(ClsFEXAuthRequest Auth);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXCheck_Permiso", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_CheckPermiso> FEXCheck_PermisoAsync(ClsFEXAuthRequest Auth, string ID_Permiso, int Dst_merc);

        [OperationContract(Action = "http://ar.gov.afip.dif.fexv1/FEXGetPARAM_Opcionales", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Task<FEXResponse_Opc> FEXGetPARAM_OpcionalesAsync(ClsFEXAuthRequest Auth);
    }
}
