-- Seed: masters, clients C101-C110, admins A01 (ACL 82) and A02 (no ACL 82), and their rows.
INSERT INTO nct_types VALUES (1, 'Holding Mode'), (2, 'Dividend Option'), (3, 'Bank Details'), (4, 'Nominee Details'), (5, 'Contact Details');
INSERT INTO state_master VALUES ('MH', 'Maharashtra'), ('DL', 'Delhi'), ('KA', 'Karnataka');
INSERT INTO city_master VALUES ('MUM', 'Mumbai'), ('PUN', 'Pune'), ('DEL', 'Delhi'), ('BLR', 'Bengaluru');
INSERT INTO tax_status_master VALUES ('01', 'Individual'), ('02', 'HUF'), ('03', 'NRI');
INSERT INTO product_master VALUES ('1', 'Equity'), ('2', 'Mutual Fund'), ('3', 'Bonds');
INSERT INTO groups VALUES ('G1', 'Group One'), ('G2', 'Group Two');
INSERT INTO messages VALUES ('WA287', 'The client id is not valid for the selected group.'),
  ('WA291', 'The client does not hold the product this request type needs.');

INSERT INTO users (sUserId, sGroupId, sName) VALUES ('C101', 'G1', 'Anil Rao'), ('C102', 'G1', 'Bina Shah'), ('C103', 'G1', 'Chetan Iyer'),
  ('C104', 'G1', 'Deepa Nair'), ('C105', 'G1', 'Esha Gupta'), ('C106', 'G1', 'Farid Khan'), ('C107', 'G2', 'Gita Menon'),
  ('C108', 'G1', 'Hari Das'), ('C109', 'G1', 'Indu Pillai'), ('C110', 'G2', 'Jai Verma'), ('A01', 'G1', 'Admin One'), ('A02', 'G1', 'Admin Two');
UPDATE users SET sAddress1 = '12 MG ROAD', sAddress2 = 'FORT', sAddress3 = '', sCity = 'MUM', sState = 'MH', sPIN = '400001', sFax = '',
  sTaxStatusId = '01', sEmail = '\x1f8b08000000000002034bcccbcc7148ad48cc2dc849d54bcecf0500bc51038f10000000',
  sPhoneNo = '\x1f8b0800000000000203333032323236313533b700003f00f3fa0a000000',
  sMobileNo = '\x1f8b0800000000000203b3b430323030343236310500b098a3840a000000' WHERE sUserId LIKE 'C%';
UPDATE users SET sCity = 'PUN', sTaxStatusId = '02', sEmail = '\x1f8b08000000000002034bcacc4b7448ad48cc2dc849d54bcecf0500ea202b1f10000000' WHERE sUserId = 'C107';
UPDATE users SET sHoldingMode = 'JO', sSecFName = 'RAVI', sSecLName = 'SHAH', sSecPAN = 'ABCPS1234K', bSecForm60 = false WHERE sUserId IN ('C102', 'C103');
UPDATE users SET NomineeFName = 'MEERA', NomineeLName = 'DAS', NomineeAddress = '4 PARK STREET', NomineeDOB = '01-02-1990', NomineePANNo = 'AAAPD1111A',
  sRelation = 'WIFE', dtNomDate = '15-06-2020' WHERE sUserId = 'C108';

INSERT INTO user_products SELECT sUserId, sGroupId, '2' FROM users WHERE sUserId LIKE 'C%' AND sUserId NOT IN ('C107', 'C110');
INSERT INTO user_products VALUES ('C105', 'G1', '1'), ('C107', 'G2', '1'), ('C110', 'G2', '1');
INSERT INTO user_acl VALUES ('A01', 'G1', 82);

-- Holding-mode requests: C102 rejected with a remark, C103 exported with status 2.
INSERT INTO nct_request (nNCTTypeId, nStatus, sExported, sRemarks, sModifiedBy, sUserId, sGroupId, sHoldingMode, sSecFName, sSecLName, sSecPAN, bSecForm60)
  VALUES (1, 4, 'N', 'PAN of the second applicant does not match', 'C102', 'C102', 'G1', 'AS', 'RAVI', 'SHAH', 'ABCPS9999K', true),
         (1, 2, 'Y', '', 'C103', 'C103', 'G1', 'SI', '', '', '', false);

-- Schemes: AMC scheme FE01 has three options, BD01 one.
INSERT INTO schemes VALUES (101, 'AMC1', 'FE01', 'G', 'Flexi Equity Fund - Growth', 'Growth'),
  (102, 'AMC1', 'FE01', 'DP', 'Flexi Equity Fund - Dividend Payout', 'Dividend Payout'),
  (103, 'AMC1', 'FE01', 'DR', 'Flexi Equity Fund - Dividend Reinvest', 'Dividend Reinvestment'),
  (201, 'AMC2', 'BD01', 'G', 'Short Bond Fund - Growth', 'Growth');
INSERT INTO unit_holdings VALUES ('C104', 'G1', 101, 'F1001', 250.5, 2), ('C104', 'G1', 201, 'F2001', 100, 0);

-- Banks: C105 two accounts for product 2 and one for product 1; C106 two for product 2 with a pending
-- request for B2; C107 a single account.
INSERT INTO client_banks VALUES ('C105', 'G1', 'B1', 'State Bank', 'Fort', 'Savings', '1111000011', '2', true),
  ('C105', 'G1', 'B2', 'City Bank', 'Andheri', 'Current', '2222000022', '2', false),
  ('C105', 'G1', 'B3', 'Coop Bank', 'Dadar', 'Savings', '3333000033', '1', true),
  ('C106', 'G1', 'B1', 'State Bank', 'Fort', 'Savings', '4444000044', '2', true),
  ('C106', 'G1', 'B2', 'City Bank', 'Andheri', 'Savings', '5555000055', '2', false),
  ('C107', 'G2', 'B1', 'State Bank', 'Pune', 'Savings', '6666000066', '1', true);
INSERT INTO nct_request (nNCTTypeId, nStatus, sModifiedBy, sUserId, sGroupId, sBankId, sAccNo, nDefault, sProductType)
  VALUES (3, 0, 'C106', 'C106', 'G1', 'B2', '5555000055', 1, '2');
