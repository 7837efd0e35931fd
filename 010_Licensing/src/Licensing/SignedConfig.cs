using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Licensing
{
    /// <summary>
    /// TContent needs a parameterless constructor so every constructor can start with a default
    /// Content.
    /// </summary>
    internal class SignedConfig<TContent>
                where TContent : new()
    {
        #region Private Variables
        private readonly string publicKeyXml;
        private readonly string privateKeyXml;
        private int keySize;

        private TContent content;
        #endregion


        #region Constructors
        internal SignedConfig()
        {
            Content = new TContent();
        }
        internal SignedConfig(string PublicKeyXML)
        {
            Content = new TContent();
            publicKeyXml = PublicKeyXML;
        }
        internal SignedConfig(string PublicKeyXML, string PrivateKeyXML)
        {
            Content = new TContent();
            publicKeyXml = PublicKeyXML;
            privateKeyXml = PrivateKeyXML;
        }
        #endregion

        #region Properties
        public int KeySize
        {
            get { return keySize; }
            set { keySize = value; }
        }

        internal TContent Content
        {
            get { return content; }
            set { content = value; }
        }
        #endregion





        #region internal bool IsPublicKeyOnly()
        /// <summary>
        /// Checks if the Key is public only.
        /// </summary>
        /// <returns>Returns false if Key contains PrivateKey, true otherwise.</returns>
        internal bool IsPublicKeyOnly()
        {
            // A missing private key, or one over 4096 characters, counts as public only without
            // any parsing.
            if ((privateKeyXml == null) || (privateKeyXml.Length > 4096))
                return true;

            try
            {
                RSACryptoServiceProvider provador = new RSACryptoServiceProvider();
                provador.FromXmlString(publicKeyXml);

                return provador.PublicOnly;
            }
            catch (Exception)
            {
                // Any failure to parse the key string is also reported as public only.
                return true;
            }
        }
        #endregion

        #region internal bool HasPublicKeyOnly()
        /// <summary>
        /// Checks which of the Keys are private.
        /// </summary>
        /// <returns>True if the Key contains a PrivateKey, False otherwise.</returns>
        internal bool HasPublicKeyOnly()
        {
            // Check if PrivateKey is null or over 4k
            if ((privateKeyXml == null) || (privateKeyXml.Length > 4096))
                return false;

            // Attempt to create provider from the key string and check if it is publicOnly
            try
            {
                RSACryptoServiceProvider provador = new RSACryptoServiceProvider();
                provador.FromXmlString(publicKeyXml);

                // This returns the inverse of the PublicOnly flag: true only when the loaded key
                // holds private parameters.
                return !provador.PublicOnly;
            }
            catch (Exception)
            {
                // A parse failure gives false here, the opposite default of IsPublicKeyOnly.
                return false;
            }
        }
        #endregion


        public static XmlDocument ToXmlDocument(TContent Object)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TContent));
            StringBuilder builder = new StringBuilder();
            StringWriter writer = new StringWriter(builder);

            // The serializer writes into the StringBuilder, which is then parsed into a DOM so it
            // can be signed.
            serializer.Serialize(writer, Object);

            XmlDocument deserializeable = new XmlDocument();
            deserializeable.LoadXml(builder.ToString());

            return deserializeable;
        }



        #region public void SaveSigned(string FilePath)
        /// <summary>
        /// Saves the object as an signed XML file
        /// </summary>
        /// <param name="FilePath">Path were file will be saved.</param>
        public void SaveSigned(string FilePath)
        {
            // The current Content is serialized at call time. Later changes to Content are not
            // reflected in the saved file.
            XmlDocument toSave = SignedConfig<TContent>.ToXmlDocument(Content);

            XmlElement inicio = toSave.DocumentElement;
            toSave.InsertBefore(toSave.CreateComment("Signed File for Module Rev 15.06 by Jane Doe"), inicio);


            // Sign it
            SignDocument(toSave);

            // Save
            toSave.Save(FilePath);
        }
        #endregion

        #region internal void SignDocument(XmlDocument DocumentToSign)
        /// <summary>
        /// Signs XML Document
        /// </summary>
        /// <param name="DocumentToSign"></param>   
        internal void SignDocument(XmlDocument DocumentToSign)
        {
            if (DocumentToSign == null)
                throw new ArgumentException("DocumentToSign is null");

            // Create a SignedXml object.
            SignedXml signedXml = new SignedXml(DocumentToSign);

            // Create the RSA signing key from the private key.
            RSACryptoServiceProvider Key = new RSACryptoServiceProvider(4096);
            // The key loaded here replaces the one generated by the 4096 constructor, so the
            // signing key size comes from privateKeyXml.
            Key.FromXmlString(privateKeyXml);

            signedXml.SigningKey = Key;

            // Create a reference to be signed.
            Reference reference = new Reference();
            // An empty URI references the whole document. Under XML-DSig, comments are stripped
            // for such a reference, so the comment added in SaveSigned is not covered by the
            // signature.
            reference.Uri = "";

            // Add an enveloped transformation to the reference.
            XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();

            // The enveloped transform leaves the Signature element out of the digest. That lets
            // the signature be appended inside the root after it is computed and still verify.
            reference.AddTransform(env);

            // Add the reference to the SignedXml object.
            signedXml.AddReference(reference);

            // Compute the signature.
            signedXml.ComputeSignature();

            // Get the XML representation of the signature and save
            // it to an XmlElement object.
            XmlElement xmlDigitalSignature = signedXml.GetXml();

            // Append the element to the XML document.
            DocumentToSign.DocumentElement.AppendChild(DocumentToSign.ImportNode(xmlDigitalSignature, true));
        }

        #endregion




        internal void ExportKeys(string PublicKeyPath, string PrivateKeyPath)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(KeySize);

            // Both files come from the same newly generated pair of KeySize bits. The private file
            // holds the full key, the public file only the modulus and exponent.
            File.WriteAllText(PrivateKeyPath, rsa.ToXmlString(true));
            File.WriteAllText(PublicKeyPath, rsa.ToXmlString(false));

            rsa.Dispose();
        }

        internal void GenerateKeys(string PublicKeyPath, string PrivateKeyPath)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(KeySize);

            rsa.Dispose();
        }

        #region public bool VerifyAndLoad(string FileName)
        /// <summary>
        /// Load Secure File
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>        
        public bool VerifyAndLoad(string FileName)
        {
            // Create a new XML document.
            XmlDocument xmlDoc = new XmlDocument();

            // Load the file.
            xmlDoc.Load(FileName);

            // Create a SignedXml 
            // object
            SignedXml signedXml = new SignedXml(xmlDoc);

            // Find the signature node and create a new
            // XmlNodeList object.
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature");

            // Throw an exception if no signature was found
            if (nodeList.Count <= 0)
            {
                // A file without a signature is rejected with an exception rather than a false
                // result, so callers must handle both outcomes.
                throw new CryptographicException("Verification failed: Signature was not found");
            }

            // This document can only contain one signed node.
            if (nodeList.Count >= 2)
            {
                // Exactly one Signature element is accepted anywhere in the document. A second
                // one, even nested, causes a rejection.
                throw new CryptographicException("Verification failed: More that one signature was found for the document.");
            }

            // Load the first <signature> node.  This can be 
            // done using the XmlNodeList.Item method.
            signedXml.LoadXml((XmlElement)nodeList[0]);

            // Create a new RSA key from the public key
            RSACryptoServiceProvider key = new RSACryptoServiceProvider();
            // Only the public half is needed to check the signature.
            key.FromXmlString(publicKeyXml);

            // Check the signature and return the result.
            if (signedXml.CheckSignature(key))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(TContent));
                // Deserialize the XML document
                using (XmlReader r = new XmlNodeReader(xmlDoc))
                {
                    // The whole document is deserialized, including the appended Signature
                    // element. XmlSerializer skips unknown elements by default, so the Signature
                    // element does not break reading.
                    Content = (TContent)serializer.Deserialize(r);
                }

                // Content is replaced only after the signature checks. On a false result the
                // previous Content is kept.
                return true;
            }
            else
                return false;

        }
        #endregion
    }
}
