/*
 * Marks a web method so TraceExtension processes its messages. Filename defaults to c:\log.txt and
 * reaches the extension through GetInitializer, while Priority is only stored.
 */
using System;
using System.Web.Services.Protocols;

namespace BE_Ws_Afip
{
    [AttributeUsage(AttributeTargets.Method)]
    public class TraceExtensionAttribute : SoapExtensionAttribute
    {
        private string _fileName = "c:\\log.txt";
        private int _priority;
        public override Type ExtensionType => typeof(TraceExtension);

        public override int Priority
        {
            get => _priority;
            set => _priority = value;
        }

        public string Filename
        {
            get => _fileName;
            set => _fileName = value;
        }
    }
}
