-- Schema of the change-request (NCT) page. Unquoted names: PostgreSQL folds them to lower case.
CREATE TABLE nct_types (nNCTTypeId int PRIMARY KEY, sNCTType varchar(30) NOT NULL);
CREATE TABLE state_master (sStateCode varchar(10) PRIMARY KEY, sStateDesc varchar(50) NOT NULL);
CREATE TABLE city_master (sCityCode varchar(10) PRIMARY KEY, sCityDesc varchar(50) NOT NULL);
CREATE TABLE tax_status_master (sTaxStatusCode varchar(4) PRIMARY KEY, sTaxStatusDesc varchar(50) NOT NULL);
CREATE TABLE product_master (sProductId varchar(5) PRIMARY KEY, sProductName varchar(50) NOT NULL);
CREATE TABLE groups (sGroupId varchar(20) PRIMARY KEY, sGroupName varchar(50) NOT NULL);
CREATE TABLE messages (sMsgCode varchar(10) PRIMARY KEY, sMsgText varchar(200) NOT NULL);

-- Clients and admins, with each client's current holding mode, nominee and contact.
-- E-mail, phone and mobile are GZip-compressed UTF-8; the default is the empty text compressed.
CREATE TABLE users (
  sUserId varchar(20) NOT NULL, sGroupId varchar(20) NOT NULL REFERENCES groups, sName varchar(100),
  sHoldingMode char(2) NOT NULL DEFAULT 'SI',
  sSecFName varchar(50), sSecLName varchar(50), sSecPAN varchar(10), bSecForm60 boolean,
  sTrdFName varchar(50), sTrdLName varchar(50), sTrdPAN varchar(10), bTrdForm60 boolean,
  NomineeFName varchar(50), NomineeLName varchar(50), NomineeAddress varchar(200), NomineeDOB varchar(10), NomineePANNo varchar(10),
  sRelation varchar(30), dtNomDate varchar(10), GuardianFName varchar(50), GuardianLName varchar(50), GuardianAddress varchar(200),
  GuardianPANNo varchar(10), GuardianDOB varchar(10),
  sAddress1 varchar(100), sAddress2 varchar(100), sAddress3 varchar(100), sCity varchar(10), sState varchar(10), sPIN varchar(10),
  sEmail bytea NOT NULL DEFAULT '\x1f8b080000000000020303000000000000000000',
  sPhoneNo bytea NOT NULL DEFAULT '\x1f8b080000000000020303000000000000000000',
  sMobileNo bytea NOT NULL DEFAULT '\x1f8b080000000000020303000000000000000000',
  sFax varchar(20), sTaxStatusId char(4),
  PRIMARY KEY (sUserId, sGroupId));
CREATE TABLE user_products (sUserId varchar(20), sGroupId varchar(20), sProductId varchar(5) REFERENCES product_master,
  FOREIGN KEY (sUserId, sGroupId) REFERENCES users);
CREATE TABLE user_acl (sUserId varchar(20), sGroupId varchar(20), nACLId int NOT NULL, FOREIGN KEY (sUserId, sGroupId) REFERENCES users);

CREATE TABLE schemes (nSchemeCode int PRIMARY KEY, sAMCCode varchar(10) NOT NULL, sAMCSchemeCode varchar(10) NOT NULL,
  sOptionCode varchar(5) NOT NULL, sSchemeName varchar(100) NOT NULL, sOption varchar(30) NOT NULL);
CREATE TABLE unit_holdings (sUserId varchar(20), sGroupId varchar(20), nSchemeCode int REFERENCES schemes, sFolioNo varchar(20) NOT NULL,
  nUnits numeric(14,3) NOT NULL, nSysPlans int NOT NULL DEFAULT 0, FOREIGN KEY (sUserId, sGroupId) REFERENCES users);
-- One row per account and product; bDefault marks the client's default bank for that product.
CREATE TABLE client_banks (sUserId varchar(20), sGroupId varchar(20), sBankId varchar(10) NOT NULL, sBankName varchar(50) NOT NULL,
  sBranch varchar(50) NOT NULL, sAccType varchar(20) NOT NULL, sAccNo varchar(20) NOT NULL, sProductType varchar(5) REFERENCES product_master,
  bDefault boolean NOT NULL DEFAULT false, FOREIGN KEY (sUserId, sGroupId) REFERENCES users);

-- Change requests. Status: 0 Pending, 1 Internal, 2 External, 3 Accepted, 4 Rejected.
-- A request carries the detail columns of users for types 1, 4 and 5, and its own for 2 and 3.
CREATE TABLE nct_request (
  nNCTId serial PRIMARY KEY, nNCTTypeId int NOT NULL REFERENCES nct_types, nStatus int NOT NULL,
  sExported char(1) NOT NULL DEFAULT 'N', sRemarks varchar(200) NOT NULL DEFAULT '', sModifiedBy varchar(20) NOT NULL,
  dtModified timestamp NOT NULL DEFAULT now(),
  LIKE users INCLUDING DEFAULTS,
  nModSchemeCode int, nExisSchemeCode int, nExchCode int, sFolioNo varchar(20),
  sBankId varchar(10), sAccNo varchar(20), nDefault int, sProductType varchar(5),
  FOREIGN KEY (sUserId, sGroupId) REFERENCES users);
