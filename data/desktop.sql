-- The desktop's measures.mdb: measures.sql and these tables.
-- measures_sys: the state CalcMeasures saves on exit (isave = 1 to save it, the topic id, the decimals).
-- calc_table: one row, for SELECT <expression> FROM calc_table (the formula topics).
-- Pocket_measures_*: the device's rows while the databases are compared; measures_conv: SyncForm's adapter table.
CREATE TABLE measures_sys (isave INT, itopic INT, iscale INT);
INSERT INTO measures_sys VALUES (0, 0, 3);
CREATE TABLE calc_table (id INT);
INSERT INTO calc_table VALUES (1);
CREATE TABLE Pocket_measures_topics (cimg_up VARCHAR(10), ctopic_name VARCHAR(20), isSysTopic INT, itopic_id INT PRIMARY KEY);
CREATE TABLE Pocket_measures_details (cmeasure_code VARCHAR(15) PRIMARY KEY, cmeasure_name VARCHAR(20), cmeasure_to VARCHAR(10), ffactor DOUBLE, inr INT, isBaseVal INT, isSysRecord INT, itopic INT, iview INT, tempFormula VARCHAR(50), tempFormulaConv VARCHAR(50));
CREATE TABLE measures_conv (cmeasure_from VARCHAR(10), cmeasure_to VARCHAR(10), ffactor DOUBLE);
