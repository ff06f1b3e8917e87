-- Example configuration: one gateway on 127.0.0.1:8808 in front of one call manager on
-- 127.0.0.1:4721 (the CM stand-in), serving tenant prefix 10 (devices 10xx).
-- Load it into the database beside the programs: sqlite3 bin/CM_Gateway_DB.db < example/gateway.sql
DELETE FROM CmGatewayInfo;
INSERT INTO CmGatewayInfo (CmgateIp, GwPort, CmGatewayName, LogFileName, LogFilePath, logLevel, LogFileSize, LOGPolicyDay, active, GwMemo, LastChangeTime)
VALUES ('127.0.0.1', '8808', 'Gateway1', 'gateway_log', '/tmp/gateway-log', 'Debug', '100', '31', '1', 'example', '2026-01-01 00:00:00');
DELETE FROM Cminfo;
INSERT INTO Cminfo (CmIp, CmPort, CmName, CmMemo, LastChangeTime) VALUES ('127.0.0.1', '4721', 'CM1', 'CM stand-in', '2026-01-01 00:00:00');
DELETE FROM GWCMList;
INSERT INTO GWCMList (CmgateIp, CmIp, LastChangeTime) VALUES ('127.0.0.1', '127.0.0.1', '2026-01-01 00:00:00');
DELETE FROM TenantInfo;
INSERT INTO TenantInfo (SerialNumber, TenantCode, CmIP, PrefixCode, CompanyName, CmMwmo, LastChangeTime)
VALUES ('1', '10', '127.0.0.1', '10', 'Example Tenant', '', '2026-01-01 00:00:00');
