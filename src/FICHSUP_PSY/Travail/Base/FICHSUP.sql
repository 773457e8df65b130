-- The program's base (SQLite, made into Base/FICHSUP.db by the build).
-- Temp: the name/value rows (SRC, Val) that the program reads, and the columns it writes to.
CREATE TABLE Temp (SRC TEXT, Val TEXT, ds20908 TEXT, ds20926 TEXT, ds21124 TEXT, ds21142 TEXT, ds21346 TEXT, ds21412 TEXT, ds21474 TEXT, ds21548 TEXT);
INSERT INTO Temp (SRC, Val) VALUES ('ds28486', '940123456');
INSERT INTO Temp (SRC, Val) VALUES ('ds28504', '940654321');
INSERT INTO Temp (SRC, Val) VALUES ('ds28522', '1');
INSERT INTO Temp (SRC, Val) VALUES ('ds28540', '1');
INSERT INTO Temp (SRC, Val) VALUES ('ds28554', 'ds28570');
INSERT INTO Temp (SRC, Val) VALUES ('ds28396', '940654321');
INSERT INTO Temp (SRC, Val) VALUES ('ds28414', '940123456');
INSERT INTO Temp (SRC, Val) VALUES ('ds28432', '2024');
INSERT INTO Temp (SRC, Val) VALUES ('ds28450', '1');
INSERT INTO Temp (SRC, Val) VALUES ('ds23284', '940654321');
INSERT INTO Temp (SRC, Val) VALUES ('ds23302', '940123456');
INSERT INTO Temp (SRC, Val) VALUES ('ds23320', '1');
INSERT INTO Temp (SRC, Val) VALUES ('ds23338', '2024');
INSERT INTO Temp (SRC, Val) VALUES ('ds15236', '940654321');
INSERT INTO Temp (SRC, Val) VALUES ('ds15254', '940123456');
INSERT INTO Temp (SRC, Val) VALUES ('ds15272', '1');
INSERT INTO Temp (SRC, Val) VALUES ('ds15290', '2024');
INSERT INTO Temp (SRC, Val) VALUES ('ds15598', '1');
INSERT INTO Temp (SRC, Val) VALUES ('ds15616', '2024');
INSERT INTO Temp (SRC, Val) VALUES ('Periode', '1');
INSERT INTO Temp (SRC, Val) VALUES ('Constante', '2024');
INSERT INTO Temp (SRC, Val) VALUES ('Finess_G', '940654321');
INSERT INTO Temp (SRC, Val) VALUES ('Finess_J', '940123456');
INSERT INTO Temp (SRC, Val) VALUES ('NUMPER', '1');
INSERT INTO Temp (SRC, Val) VALUES ('DTFIN', '2024');
-- The establishment and the reference period of the checks.
CREATE TABLE T_TABLEINFOSVSTEM (TIC_NOM TEXT, TIC_VALEUR TEXT);
INSERT INTO T_TABLEINFOSVSTEM VALUES ('TIC_USER', '');
INSERT INTO T_TABLEINFOSVSTEM VALUES ('TIC_PASSWORD', '');
INSERT INTO T_TABLEINFOSVSTEM VALUES ('CLOT_TRIM', '1');
INSERT INTO T_TABLEINFOSVSTEM VALUES ('CLOT_ANNEE', '2024');
INSERT INTO T_TABLEINFOSVSTEM VALUES ('TIC_FINESS', '940123456');
INSERT INTO T_TABLEINFOSVSTEM VALUES ('TIC_FINESSGEO', '940654321');
-- The records of the list ds23190, and the copy of the previous quarters' carry-over.
CREATE TABLE ds23190 (ID INT, Nrpfiness TEXT, FINESSGEO TEXT, NOMTYPFICHSUP TEXT, DATE_EXTRACT TEXT, DATE_FIN TEXT, CODE TEXT, REF1 TEXT, REF2 TEXT, REF3 TEXT, NOMBRE1 INT, NOMBRE2 INT, NOMBRE3 INT, NOMBRE4 INT, NumEnregistrement INT, Nrpannée TEXT, Nrpsexemois TEXT, Trimestre TEXT, Annee TEXT, ds23200 TEXT, ds23222 TEXT, ds23240 TEXT, ds23260 TEXT);
CREATE TABLE importtmp_monsrpa (ID INT, Nrpfiness TEXT, FINESSGEO TEXT, NOMTYPFICHSUP TEXT, DATE_EXTRACT TEXT, DATE_FIN TEXT, CODE TEXT, REF1 TEXT, REF2 TEXT, REF3 TEXT, NOMBRE1 INT, NOMBRE2 INT, NOMBRE3 INT, NOMBRE4 INT, NumEnregistrement INT, Nrpannée TEXT, Nrpsexemois TEXT, Trimestre TEXT, Annee TEXT, ds23200 TEXT, ds23222 TEXT, ds23240 TEXT, ds23260 TEXT);
INSERT INTO ds23190 VALUES (1, '940123456', '940654321', 'PSY', '01012024', '31032024', 'A0001', 'A01', '1', '0', 12, 3, 40, 2, 1, '01012024', '15022024', '1', '2024', 'K1', 'K2', 'K3', 'K4');
INSERT INTO ds23190 VALUES (2, '940123456', '940654321', 'PSY', '01012024', '31032024', 'B0002', 'H01', '2', '1', 5, 0, 10, 0, 2, '01012024', '20032024', '1', '2024', 'K5', 'K6', 'K7', 'K8');
INSERT INTO ds23190 VALUES (3, '940777777', '940888888', 'PSY', '01012024', '31032024', 'C0003', 'P01', '1', '0', 7, 1, 8, 1, 3, '01012024', '10022024', '1', '2024', 'K9', 'K10', 'K11', 'K12');
-- The imported PSY records (one column per field of Format/FichSup.xml) and their grouping.
CREATE TABLE ds22338FICHSUP (NUMSEQ INT, FILLER TEXT, Nrpfiness TEXT, Nrpannée INT, Constanteent TEXT, NUM_CONTEXTE INT, DATE_EXTRACT TEXT, Périoddebut TEXT, Périodfin TEXT, Bénéfmobissuedel TEXT, Mvtentreemode INT, Mvtsortemode INT, Mvtentreeted INT, Mvtsorteted INT, Mvtentréefictiveymd INT, Mvtsortiedateymd INT, Durées INT, Sejoursansortie INT, Persocialedateymd INT, Adasuisidebymd INT, Hospjrduréesn INT, Adasuisidipens INT, Pérsocialesn INT, Pérnatétablisn INT, Pérnatépayndos INT, Pérnatériovensn INT, Né INT, Adasuisisocalesn INT);
CREATE TABLE FICHSUP (FILLER TEXT, Nrpfiness TEXT, Nrpannée INT, Constanteent TEXT, NUM_CONTEXTE INT, DATE_EXTRACT TEXT, Périoddebut TEXT, Périodfin TEXT, Bénéfmobissuedel TEXT, Mvtentreemode INT, Mvtsortemode INT, Mvtentreeted INT, Mvtsorteted INT, Mvtentréefictiveymd INT, Mvtsortiedateymd INT, Durées INT, Sejoursansortie INT, Persocialedateymd INT, Adasuisidebymd INT, Hospjrduréesn INT, Adasuisidipens INT, Pérsocialesn INT, Pérnatétablisn INT, Pérnatépayndos INT, Pérnatériovensn INT, Né INT, Adasuisisocalesn INT);
