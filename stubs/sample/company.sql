-- Stand-in for a company database that the accounting program writes: the sample company 1000,
-- with only the tables and columns Draravo reads. Dates and amounts are stored as EF Core writes
-- them; some account numbers are stored padded, as the program's fixed-width columns hold them.
CREATE TABLE FORETAG (Valuta TEXT, Program TEXT, Version TEXT);
INSERT INTO FORETAG VALUES ('SEK', 'Fendafen', '7.6');

CREATE TABLE RAKENSKAPSAR (Startdat TEXT, Slutdat TEXT, Avslutat INTEGER);
INSERT INTO RAKENSKAPSAR VALUES
 ('2018-01-01 00:00:00', '2018-12-31 00:00:00', 1),
 ('2019-01-01 00:00:00', '2019-12-31 00:00:00', 0);

CREATE TABLE KONTO (Kontonr1 TEXT, Namn TEXT, Typ INTEGER, Enhet TEXT);
INSERT INTO KONTO VALUES
 ('1510  ', 'Kundfordringar', 0, NULL),
 ('1910', 'Kassa', 0, NULL),
 ('1930  ', 'Bank', 0, NULL),
 ('2440', 'Leverantörsskulder', 0, NULL),
 ('3010', 'Försäljning', 1, 'st'),
 ('5010', 'Lokalhyra', 1, NULL),
 ('8999', 'Årets resultat', 2, NULL);

CREATE TABLE KONTOGRUPP (Namn TEXT, Konton TEXT);
INSERT INTO KONTOGRUPP VALUES ('Likvida medel', '1910,1930'), ('Intäkter', '3010');

-- Dim: 0 account, 1 cost centre, 2 project. Metadim: 2 opening balance (IB), 4 monthly change.
CREATE TABLE PERSALDO (Dim INTEGER, Metadim INTEGER, Kontonr TEXT, Spec TEXT, Period INTEGER, Dsaldo TEXT, Ksaldo TEXT);
INSERT INTO PERSALDO VALUES
 (0, 2, '1910', NULL, 201801, '5000', NULL),
 (0, 2, '1930  ', NULL, 201801, '80000', NULL),
 (0, 2, '2440', NULL, 201801, NULL, '20000'),
 (0, 4, '1930  ', NULL, 201806, '20000', NULL),
 (0, 4, '3010', NULL, 201806, NULL, '20000'),
 (0, 2, '1910', NULL, 201901, '5000', NULL),
 (0, 2, '1930  ', NULL, 201901, '100000', NULL),
 (0, 2, '2440', NULL, 201901, NULL, '20000'),
 (0, 4, '1930  ', NULL, 201901, '10000', '2000'),
 (0, 4, '1930  ', NULL, 201902, NULL, '3000'),
 (0, 4, '1930  ', NULL, 201903, '7000', NULL),
 (0, 4, '3010', NULL, 201901, NULL, '10000'),
 (0, 4, '3010', NULL, 201903, NULL, '7000'),
 (0, 4, '5010', NULL, 201901, '2000', NULL),
 (0, 4, '5010', NULL, 201902, '3000', NULL),
 (1, 2, '1930  ', '100', 201901, '1000', NULL),
 (1, 4, '3010', '100', 201901, NULL, '6000'),
 (1, 4, '3010', '200', 201901, NULL, '4000'),
 (1, 4, '3010', '100', 201903, NULL, '5000'),
 (1, 4, '3010', '200', 201903, NULL, '2000'),
 (2, 4, '3010', 'P1', 201901, NULL, '10000');

CREATE TABLE BUDGET (Dim INTEGER, Kontonr1 TEXT, Spec TEXT,
 B1 TEXT, B2 TEXT, B3 TEXT, B4 TEXT, B5 TEXT, B6 TEXT, B7 TEXT, B8 TEXT, B9 TEXT,
 B10 TEXT, B11 TEXT, B12 TEXT, B13 TEXT, B14 TEXT, B15 TEXT, B16 TEXT, B17 TEXT, B18 TEXT);
INSERT INTO BUDGET (Dim, Kontonr1, Spec, B1, B2, B3) VALUES
 (0, '5010', NULL, '2500', '2500', '2500'),
 (1, '3010  ', '100', '-5000', '-5000', '-6000'),
 (1, '3010', '200', '-3000', '-3000', '-3000');

CREATE TABLE KONTER (Rekar INTEGER, Serie INTEGER, Vernr INTEGER, Radnr INTEGER, Kontonr TEXT,
 Kstnr TEXT, Projnr TEXT, Dim3 TEXT, Dim4 TEXT, Belopp TEXT, Antal TEXT, Valuta TEXT,
 Vbelopp TEXT, Vkurs TEXT, Verdatum TEXT, Bokdatum TEXT);
INSERT INTO KONTER VALUES
 (201901, 1, 1, 1, '1930  ', NULL, NULL, NULL, NULL, '10000', NULL, NULL, NULL, NULL, '2019-01-15 00:00:00', '2019-01-15 00:00:00'),
 (201901, 1, 1, 2, '3010', '100', 'P1', NULL, NULL, '-6000', '6', NULL, NULL, NULL, '2019-01-15 00:00:00', '2019-01-15 00:00:00'),
 (201901, 1, 1, 3, '3010', '200', 'P1', NULL, NULL, '-4000', '4', NULL, NULL, NULL, '2019-01-15 00:00:00', '2019-01-15 00:00:00'),
 (201901, 1, 2, 1, '5010', NULL, NULL, NULL, NULL, '2000', NULL, NULL, NULL, NULL, '2019-01-20 00:00:00', '2019-01-20 00:00:00'),
 (201901, 1, 2, 2, '1930', NULL, NULL, NULL, NULL, '-2000', NULL, NULL, NULL, NULL, '2019-01-20 00:00:00', '2019-01-20 00:00:00'),
 (201901, 1, 3, 1, '5010', NULL, NULL, NULL, NULL, '3000', NULL, NULL, NULL, NULL, '2019-02-10 00:00:00', '2019-02-10 00:00:00'),
 (201901, 1, 3, 2, '1930  ', NULL, NULL, NULL, NULL, '-3000', NULL, NULL, NULL, NULL, '2019-02-10 00:00:00', '2019-02-10 00:00:00'),
 (201901, 1, 4, 1, '1930  ', NULL, NULL, NULL, NULL, '5000', NULL, 'EUR', '500', '10', '2019-03-15 00:00:00', '2019-03-15 00:00:00'),
 (201901, 1, 4, 2, '3010', '100', NULL, NULL, NULL, '-5000', NULL, '', '500', '10', '2019-03-15 00:00:00', '2019-03-15 00:00:00'),
 (201901, 1, 5, 1, '1930', NULL, NULL, NULL, NULL, '2000', NULL, NULL, NULL, NULL, '2019-03-18 00:00:00', '2019-03-18 00:00:00'),
 (201901, 1, 5, 2, '3010', '200', NULL, NULL, NULL, '-2000', NULL, NULL, NULL, NULL, '2019-03-18 00:00:00', '2019-03-18 00:00:00');

CREATE TABLE L2KONTER (Rekar INTEGER, Serie INTEGER, Vernr INTEGER, Radnr INTEGER, Kontonr TEXT, Belopp TEXT, Bokdat TEXT);
INSERT INTO L2KONTER VALUES (201901, 2, 1, 1, '1910  ', '500', '2019-04-02 00:00:00');

CREATE TABLE LAS (Fromdat TEXT, Tomdat TEXT, Last INTEGER, Lastav TEXT, Lastdat TEXT);
INSERT INTO LAS VALUES
 ('2019-01-01 00:00:00', '2019-01-31 00:00:00', 1, 'Anna', '2019-02-05 00:00:00'),
 ('2019-02-01 00:00:00', '2019-02-28 00:00:00', 0, 'Anna', '2019-03-05 00:00:00');

CREATE TABLE KST (Kstnr TEXT, Kstnamn TEXT);
INSERT INTO KST VALUES ('100', 'Försäljning Nord'), ('200', 'Försäljning Syd');

CREATE TABLE PROJEKT (Projnr TEXT, Projnamn TEXT);
INSERT INTO PROJEKT VALUES ('P1', 'Mässan'), ('P2', 'Webbshop');

CREATE TABLE KUND (Kundnr TEXT, Forepers TEXT, Adress1 TEXT, Adress2 TEXT, Postadr TEXT, Land TEXT, Orgnr TEXT, Momsnr TEXT);
INSERT INTO KUND VALUES
 ('K1', 'Kund Ett AB', 'Storgatan 1', NULL, '123 45 Stockholm', 'Sverige', '556000-1234', 'SE556000123401'),
 ('K2', 'Foreign Ltd', '1 High Street', 'Suite 2', 'London', 'United Kingdom', NULL, 'GB123456789');

CREATE TABLE LEV (Levnr TEXT, Namn TEXT);
INSERT INTO LEV VALUES ('L1', 'Hyresvärden AB'), ('L2', 'Lieferant GmbH');

CREATE TABLE FORTECKN (Konto TEXT, Ftyp INTEGER);
INSERT INTO FORTECKN VALUES ('1510  ', 1), ('2440', 2);

CREATE TABLE KUNDFAKT (Faktnr INTEGER, Kundnr TEXT, Fordkonto TEXT, Faktdat TEXT, ModNetdat TEXT, Faktbel TEXT, Valutakod TEXT, Vfaktbel TEXT, Reglerad INTEGER, Senkondat TEXT);
INSERT INTO KUNDFAKT VALUES
 (1001, 'K1', '1510  ', '2019-01-15 00:00:00', '2019-02-14 00:00:00', '12500', NULL, '0', 0, NULL),
 (1002, 'K2', '1510  ', '2018-11-10 00:00:00', '2018-12-10 00:00:00', '10500', 'EUR', '1000', 1, '2019-01-10 00:00:00'),
 (1003, 'K1', '1510', '2018-10-01 00:00:00', '2018-10-31 00:00:00', '5000', NULL, '0', 1, '2018-12-01 00:00:00');

CREATE TABLE LEVFAKT (Anknr INTEGER, Levnr TEXT, Faktnr TEXT, Skuldkto TEXT, Faktdat TEXT, Forfdat TEXT, Faktbel TEXT, Valutakod TEXT, Vfaktbel TEXT, RestSaknas INTEGER, Senkondat TEXT);
INSERT INTO LEVFAKT VALUES
 (1, 'L1', 'H-2019-01', '2440  ', '2019-01-20 00:00:00', '2019-02-19 00:00:00', '2000', NULL, '0', 0, NULL),
 (2, 'L1', 'H-2018-12', '2440', '2018-12-01 00:00:00', '2018-12-31 00:00:00', '2000', NULL, '0', 1, '2018-12-20 00:00:00'),
 (3, 'L2', 'R-77', '2440  ', '2019-01-05 00:00:00', '2019-02-04 00:00:00', '3150', 'EUR', '300', 1, '2019-02-01 00:00:00');

CREATE TABLE RADTEXT (Rekar INTEGER, Text_OEM TEXT);
INSERT INTO RADTEXT VALUES (201901, 'faktura1001.txt');
