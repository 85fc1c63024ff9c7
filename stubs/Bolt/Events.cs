// Stand-in for the event classes the networking library generates from the project's event definitions
// (only the properties the project reads or sets).
using System;

public class InitiateConnectionEvent {
    public string UserID { get; set; }
    public string Username { get; set; }
    public string DeviceOS { get; set; }
    public string DeviceInfo { get; set; }
    public string DeviceUniqueIdentifier { get; set; }
    public float Latitude { get; set; }
    public float Longitude { get; set; }
    public float Altitude { get; set; }
    public int ARPlatform { get; set; }
    public int Platform { get; set; }
    public string Version { get; set; }
    public bool SupportsCameraSwap { get; set; }
}

public class ModalityChangeEvent {
    public int Modality { get; set; }
}

public class RequestNewLocalSession {
    public string ScenarioPath { get; set; }
}

public class RequestNewOnlineSession {
    public int ScenarioId { get; set; }
    public int CompanyId { get; set; }
    public int Version { get; set; }
}

public class LocalSessionCreated {
    public string ScenarioPath { get; set; }
    public Guid SessionGuid { get; set; }
}

public class OnlineSessionCreated {
    public int ScenarioId { get; set; }
    public int CompanyId { get; set; }
    public int Version { get; set; }
    public Guid SessionGuid { get; set; }
}

public class RequestResumedOnlineSession {
    public int ScenarioId { get; set; }
    public int CompanyId { get; set; }
    public int Version { get; set; }
    public Guid SessionGUID { get; set; }
}

public class SelectableClickEvent {
    public Guid Id { get; set; }
}

public class InsetSynchronizationEvent {
    public string Property { get; set; }
    public int EventType { get; set; }
}
