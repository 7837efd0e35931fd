/*
 * Hosts the IDPC contract over WCF and routes each call to a DWConnection held in a static
 * dictionary shared by all service instances. A client first calls ConnectToServer, which creates
 * or reuses the connection for a server and user name and returns its ID; later calls pass that
 * ID. For an unknown ID, the list methods return an empty result, upload does nothing, and search,
 * delete and download throw. Connections leave the dictionary on Disconnect, or as soon as their
 * Status turns failed, through the ChangedState handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Description;
using DocuWareConnectorSvc.VALBERA;
using DocuWareConnectorSvc.DWC;
using DocuWareConnectorSvc.Logging;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using DocuWare.Platform.ServerClient;
using DocuWareConnectorSvc.Meta;
using DocuWareConnectorSvc.XML;

namespace DocuWareConnectorSvc.SVC
{
    class Core : IDPC
    {
        private static ServiceHost VALBERABaseService;
        /// <summary>
        /// Keyed by the ID from IDCreator, so one host and user name pair maps to one connection
        /// for all clients.
        /// </summary>
        private static Dictionary<string, DWConnection> Connections = new Dictionary<string, DWConnection>();
        /// <summary>
        /// Guards adding and removing entries.
        /// </summary>
        private static readonly object ConnectionsLock = new object();

        public static void HostService(int port, bool enableMetaData)

        {
            try
            {
                Uri[] baseAddresses = {
                    new Uri("http://" + Environment.MachineName+":"+port.ToString())
                };
                VALBERABaseService = new ServiceHost(typeof(Core), baseAddresses);

                // Must run before Open, since WCF rejects changes to behaviors and endpoints on an
                // opened host. The IDPC endpoint on the base address is added only inside
                // EnableMetaData.
                if(enableMetaData)
                {
                    EnableMetaData();
                }

                VALBERABaseService.Open();
                Logger.Log("Service running on " + baseAddresses[0]);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString());
            }

        }

        /// <summary>
        /// Keeps exception details out of faults whether or not a debug behavior already exists,
        /// then installs MessageOnlyFaults and metadata over HTTP GET and mex.
        /// </summary>
        private static void EnableMetaData()
        {
            // Serviceendpunkt aktivieren
            ServiceMetadataBehavior smd = new System.ServiceModel.Description.ServiceMetadataBehavior();
            smd.HttpGetEnabled = true;
            ServiceDebugBehavior stb = VALBERABaseService.Description.Behaviors.Find<ServiceDebugBehavior>();
            if (stb == null)
            {
                VALBERABaseService.Description.Behaviors.Add(new System.ServiceModel.Description.ServiceDebugBehavior { IncludeExceptionDetailInFaults = false });
            }
            else if (stb.IncludeExceptionDetailInFaults)
            {
                stb.IncludeExceptionDetailInFaults = false;
            }
            VALBERABaseService.Description.Behaviors.Add(new MessageOnlyFaults());
            typeof(MetadataExporter).GetProperty("PolicyVersion")?.SetValue(smd.MetadataExporter, PolicyVersion.Policy15); // Mono's MetadataExporter has no PolicyVersion
            VALBERABaseService.Description.Behaviors.Add(smd);

            VALBERABaseService.AddServiceEndpoint("IMetadataExchange", MetadataExchangeBindings.CreateMexHttpBinding(), "mex");
            
            VALBERABaseService.AddServiceEndpoint(typeof(IDPC), new BasicHttpBinding(), "");


        }

        public static void StopService()
        {
        }

        /// <summary>
        /// An existing ID is reused without checking password or state. A new connection logs in
        /// while the lock is held, so concurrent connect calls wait. The handler is attached after
        /// the constructor, so a failed first login is not reported and that connection stays
        /// stored.
        /// </summary>
        public string ConnectToServer(string server, string username, string passwd)
        {
            String id = IDCreator.createID(server, username);

            lock (ConnectionsLock)
            {
                if (!Connections.ContainsKey(id))
                {
                    Logger.Log("Creating new Connection");
                    DWConnection connection = new DWConnection(server, username, passwd);
                    Connections.Add(id, connection);
                    connection.ChangedState += dwc_ChangedState;
                }
                else
                {
                    Logger.Log("Using old Connection");
                }
            }

            return id;
        }

        /// <summary>
        /// Removing a failed connection makes later calls with its ID behave as for an unknown ID.
        /// </summary>
        private void dwc_ChangedState(DWConnection sender)
        {
            Console.WriteLine(sender.ID + " changed to: "+sender.Status.ToString());
            if(sender.Status == ConnectionState.failed)
            {
                Disconnect(sender.ID);
            }
        }

        public List<String> GetOrganizations(string ConnectionID)
        {
            if (Connections.ContainsKey(ConnectionID))
            {
                return Connections[ConnectionID].OrganisationsList;
            }
            else
            {
                return new List<String>();
            }
        }

        public List<String> GetCabinets(String ConnectionID, string organization)
        {
            if (Connections.ContainsKey(ConnectionID))
            {
                return Connections[ConnectionID].CabinetsList(organization);
            }
            else
            {
                return new List<String>();
            }
        }

        /// <summary>
        /// Detaches the handler before removal; an ID that is not present is ignored.
        /// </summary>
        public void Disconnect(String ConnectionID)
        {
            lock (ConnectionsLock)
            {
                if (Connections.ContainsKey(ConnectionID))
                {
                    Connections[ConnectionID].Disconnect();
                    Connections[ConnectionID].ChangedState -= dwc_ChangedState;
                    Connections.Remove(ConnectionID);

                }
            }
        }

        public List<Meta.Field> GetFields(String ConnectionID, string organization, string cabinet)
        {
            if (Connections.ContainsKey(ConnectionID))
            {
                return Connections[ConnectionID].GetFields(organization, cabinet);
            }
            else
            {
                return new List<Meta.Field>();
            }

        }
        public void UploadFile(String ConnectionID, String organization, String cabinet, String filepath, String xmlFields)
        {

            if (Connections.ContainsKey(ConnectionID))
            {
                Connections[ConnectionID].UploadFile(organization, cabinet, filepath, xmlFields);
            }
        }

        public List<DocumentResult> Search(string ConnectionID, String organization, String filecabinet, String query)
        {
            if (Connections.ContainsKey(ConnectionID))
            {
                return Connections[ConnectionID].Search(organization, filecabinet, query);
            }
            else
            {
                throw new ConnectionFaildException("not connected");
            }
        }
        public void DeleteDocument(String ConnectionID, string organization, string cabinet, int documentId)
        {
            if (Connections.ContainsKey(ConnectionID))
            {
                Connections[ConnectionID].DeleteDocument(organization, cabinet, documentId);
            }
            else
            {
                throw new ConnectionFaildException("not connected");
            }
        }
        public void DownloadDocument(String ConnectionID, string organization, string cabinet, int documentId, bool convertToPdf, String targetPath)
        {
            if (Connections.ContainsKey(ConnectionID))
            {
                Connections[ConnectionID].DownloadDocument(organization, cabinet, documentId, convertToPdf, targetPath);
            }
            else
            {
                throw new ConnectionFaildException("not connected");
            }
        }

        // A remote caller gets the exception's message as the fault, without its type, stack trace or inner exceptions.
        private class MessageOnlyFaults : IServiceBehavior, IErrorHandler
        {
            public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
            {
            }

            /// <summary>
            /// Registers this handler on every channel dispatcher of the host.
            /// </summary>
            public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
                foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
                {
                    dispatcher.ErrorHandlers.Add(this);
                }
            }

            public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
            }

            /// <summary>
            /// Returning false leaves WCF's default handling of the session and instance after the
            /// error.
            /// </summary>
            public bool HandleError(Exception error)
            {
                return false;
            }

            public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
            {
                // Fault code InternalServiceFault in the WCF dispatcher namespace, the exception
                // message as reason, and no detail.
                fault = Message.CreateMessage(version, new FaultCode("InternalServiceFault", "http://schemas.microsoft.com/net/2005/12/windowscommunicationfoundation/dispatcher"), error.Message, null);
            }
        }
    }
}
