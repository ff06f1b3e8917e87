-- CM_Gateway_DB.db: the one SQLite database shared by the admin tool (CmGatewayManager) and the
-- gateway (ELVIZOData, ELVIZOGatewayService, ELVIZOServer). Plainest form: the tables and columns
-- the queries use. A primary key stands only where the code saves "insert or update by key"
-- (Cminfo, SyncTableName, DBSync) and on ClientIPPolicy, whose layout is the one
-- ClientPolicyForm.Designer.cs creates. UserListPassword is not here: the gateway creates it
-- itself (SignalAndLog.CheckTable_UserListPassword). SQLite table names are case-insensitive, so
-- Cminfo also serves cminfo, and ClientIPPolicy also serves ClientIpPolicy.

-- The gateway row (GatewayRegForm deletes all rows and inserts the one gateway).
CREATE TABLE IF NOT EXISTS CmGatewayInfo (
    CmgateIp       TEXT,
    GwPort         TEXT,
    CmGatewayName  TEXT,
    LogFileName    TEXT,
    LogFilePath    TEXT,
    logLevel       TEXT,
    LogFileSize    TEXT,
    LOGPolicyDay   TEXT,
    active         TEXT,
    GwMemo         TEXT,
    LastChangeTime TEXT
);

-- Call managers (CmReg: update when the IP exists, insert otherwise).
CREATE TABLE IF NOT EXISTS Cminfo (
    CmIp           TEXT PRIMARY KEY,
    CmPort         TEXT,
    CmName         TEXT,
    CmMemo         TEXT,
    LastChangeTime TEXT
);

-- The CMs of a gateway (GatewayRegForm deletes the gateway's rows and inserts its list).
CREATE TABLE IF NOT EXISTS GWCMList (
    CmgateIp       TEXT,
    CmIp           TEXT,
    LastChangeTime TEXT
);

-- Tenants; their rows come from outside the product.
CREATE TABLE IF NOT EXISTS TenantInfo (
    SerialNumber   TEXT,
    TenantCode     TEXT,
    CmIP           TEXT,
    PrefixCode     TEXT,
    CompanyName    TEXT,
    CmMwmo         TEXT,
    LastChangeTime TEXT
);

-- Backup / relay gateways of a gateway: the current layout, with RelayIP and RelayPort, as
-- ClientPolicyForm.Designer.cs (ChangeTableClientIPPolicy) creates it. The gateway reads the
-- relay columns at start, so a new database has them from the beginning.
CREATE TABLE IF NOT EXISTS ClientIPPolicy (
    CmgateIp       VARCHAR(100) NOT NULL,
    BackupIP       VARCHAR(100),
    BackupPort     VARCHAR(100),
    RedundancyDEV  VARCHAR(100),
    RelayIP        VARCHAR(100),
    RelayPort      VARCHAR(100),
    LastChangeTime VARCHAR(20),
    PRIMARY KEY (CmgateIp, BackupIP, BackupPort, RelayIP, RelayPort)
);

-- VC PBX address of a gateway (ClientPolicyForm deletes the gateway's row and inserts one).
CREATE TABLE IF NOT EXISTS ClientIpPolicy_VC_IP (
    CmgateIp       TEXT,
    VcIP           TEXT,
    VcPort         TEXT,
    LastChangeTime TEXT
);

-- Table names offered for DB sync (TableNameForm: update when the name exists, insert otherwise).
CREATE TABLE IF NOT EXISTS SyncTableName (
    Sync_tablename TEXT PRIMARY KEY,
    SyncTableMemo  TEXT,
    LastChangeTime TEXT
);

-- DB sync settings (DBSyncForm: a row is local IP + sync IP + table name; update or insert).
-- SyncState is read by the admin tool and written by the sync side.
CREATE TABLE IF NOT EXISTS DBSync (
    CmgateIp       TEXT,
    SyncGateWayIP  TEXT,
    RedundancyDEV  TEXT,
    Sync_tablename TEXT,
    CyclicTime     TEXT,
    SyncState      TEXT,
    LastChangeTime TEXT,
    PRIMARY KEY (CmgateIp, SyncGateWayIP, Sync_tablename)
);

-- Written by RcclogDbInsert: the gateway is alive (LOGTime 'yyyy-MM-dd HH:mm:ss').
CREATE TABLE IF NOT EXISTS GateState (
    GateWayIP      TEXT,
    LOGTime        TEXT
);

-- Written by RcclogDbInsert: clients seen in the gateway's log (logTime 'yyyy-MM-dd HH:mm:ss').
CREATE TABLE IF NOT EXISTS ClientState (
    GatewayIP      TEXT,
    CMIP           TEXT,
    ClientCode     TEXT,
    ClientIP       TEXT,
    logTime        TEXT
);
