/*
 * Logs the SOAP request and response of marked methods to a file. ChainStream puts a memory stream
 * in place of the transport stream. After serialization, the request is copied from memory to the
 * log and then on to the real stream. Before deserialization, the response is read from the real
 * stream into memory, logged, and rewound for the deserializer. The log path comes from the
 * attribute's Filename, or for type-level use, LOCAL_PATH plus the type's full name plus ".log".
 */
using System;
using System.IO;
using System.Web.Services.Protocols;
using Comunes;

namespace BE_Ws_Afip
{
    // Para usar esta clase, sobreescribir el metodo de la clase padre:
    // [TraceExtension(Filename = @"C:\SOAP\SOAP.log")]
    public class TraceExtension : SoapExtension
    {
        private Stream _oldStream;
        private Stream _newStream;
        private string _fileName;

        public override Stream ChainStream(Stream stream)
        {
            // Keeps the real stream and returns the memory stream, so serialization writes to
            // memory and deserialization reads from it.
            _oldStream = stream;
            _newStream = new MemoryStream();
            return _newStream;
        }

        public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
        {
            // The attribute is assumed to be a TraceExtensionAttribute; its Filename becomes the
            // value passed to Initialize.
            return ((TraceExtensionAttribute) attribute).Filename;
        }

        public override object GetInitializer(Type serviceType)
        {
            return FuncionesComunes.LOCAL_PATH + serviceType.FullName + ".log";
        }

        public override void Initialize(object initializer)
        {
            _fileName = Convert.ToString(initializer);
        }

        /// <summary>
        /// The request is logged once serialized and the response before it is deserialized.
        /// </summary>
        public override void ProcessMessage(SoapMessage message)
        {
            switch (message.Stage)
            {
                case SoapMessageStage.BeforeSerialize:
                    break;
                case SoapMessageStage.AfterSerialize:
                    WriteInput(message);
                    break;
                case SoapMessageStage.BeforeDeserialize:
                    WriteOutput(message);
                    break;
                case SoapMessageStage.AfterDeserialize:
                    break;
            }
        }


        private void WriteInput(SoapMessage message)
        {
            _newStream.Position = 0;
            var fs = new FileStream(_fileName, FileMode.Append, FileAccess.Write);
            var w = new StreamWriter(fs);

            w.WriteLine("-----Request at " + DateTime.Now);
            w.Flush();

            Copy(_newStream, fs);

            w.Close();
            // Rewinds again because copying to the log read the memory stream to its end.
            _newStream.Position = 0;
            Copy(_newStream, _oldStream);
        }

        private void WriteOutput(SoapMessage message)
        {
            // Fills the memory stream with the incoming response before it is logged.
            Copy(_oldStream, _newStream);
            var fs = new FileStream(_fileName, FileMode.Append, FileAccess.Write);
            var w = new StreamWriter(fs);
            w.WriteLine("----- Response at " + DateTime.Now);
            w.Flush();
            _newStream.Position = 0;
            Copy(_newStream, fs);
            w.Close();
            // Rewinds so the deserializer reads the response from its start.
            _newStream.Position = 0;
        }

        /// <summary>
        /// Reads the source to its end and writes it with an added line break. The reader and
        /// writer are flushed but not closed, so both streams stay open.
        /// </summary>
        private void Copy(Stream fromStream, Stream toStream)
        {
            var sr = new StreamReader(fromStream);
            var sw = new StreamWriter(toStream);
            sw.WriteLine(sr.ReadToEnd());
            sw.Flush();
        }
    }
}
