namespace Brimerel.TriPlusII.Interfaces
{
    using System.ServiceModel;

    using Brimerel.TriPlusII.DataObjects;

    /// <summary>
    /// Contract of the local application service, hosted at
    /// ServiceDefinitions.ApplicationService_Address.
    /// </summary>
    [ServiceContract]
    public interface IApplicationService
    {
        [OperationContract]
        bool StartServices();

        [OperationContract]
        void StopServices();

        [OperationContract]
        void SetAppEnvironment(AppEnvironment value);

        [OperationContract]
        void Exit();
    }
}
