namespace KBiTrinvBD.ServiceReference {
    
    
    /// <summary>
    /// Nota: el uso de este código generado automáticamente puede causar un comportamiento incorrecto si se modifica
    /// fuera de una instancia regenerada de ServiceReference. Si se vuelve a generar el código,
    /// los cambios que se realicen se sobrescribirán.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKBiTrinvWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKBiTrinvWCF
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKBiTrinvWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/AS_GetRecords", ReplyAction="http://kactus/IKBiTrinvWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/AS_DataRequest", ReplyAction="http://kactus/IKBiTrinvWCF/AS_DataRequestResponse")]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKBiTrinvWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/AS_GetParams", ReplyAction="http://kactus/IKBiTrinvWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/AS_RowRequest", ReplyAction="http://kactus/IKBiTrinvWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/AS_Execute", ReplyAction="http://kactus/IKBiTrinvWCF/AS_ExecuteResponse")]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/ProgramLogin", ReplyAction="http://kactus/IKBiTrinvWCF/ProgramLoginResponse")]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/Generic", ReplyAction="http://kactus/IKBiTrinvWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKBiTrinvWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/ActualizarSalidas", ReplyAction="http://kactus/IKBiTrinvWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKBiTrinvWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/GenerarRMT", ReplyAction="http://kactus/IKBiTrinvWCF/GenerarRMTResponse")]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/AsignaEmpresa", ReplyAction="http://kactus/IKBiTrinvWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiTrinvWCF/EjecutarSQL", ReplyAction="http://kactus/IKBiTrinvWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
