-- The measures database: schema and seed rows.
-- The device's measures.sdf is made from this file; the desktop's measures.mdb from this file and desktop.sql.
-- ffactor: value * ffactor(from) / ffactor(to) over the rows of a topic whose cmeasure_to is its base code.
-- isSysRecord: 1 built-in, 2 formula (tempFormula takes #X to the base, tempFormulaConv takes #R from it), 0 custom.
CREATE TABLE measures_topics (cimg_up VARCHAR(10), ctopic_name VARCHAR(20), isSysTopic INT, itopic_id INT PRIMARY KEY);
CREATE TABLE measures_details (cmeasure_code VARCHAR(15) PRIMARY KEY, cmeasure_name VARCHAR(20), cmeasure_to VARCHAR(10), ffactor DOUBLE, inr INT, isBaseVal INT, isSysRecord INT, itopic INT, iview INT, tempFormula VARCHAR(50), tempFormulaConv VARCHAR(50));

INSERT INTO measures_topics VALUES ('up.gif', 'Length', 1, 1);
INSERT INTO measures_topics VALUES ('up.gif', 'Mass', 1, 2);
INSERT INTO measures_topics VALUES ('up.gif', 'Area', 1, 3);
INSERT INTO measures_topics VALUES ('up.gif', 'Volume', 1, 4);
INSERT INTO measures_topics VALUES ('up.gif', 'Time', 1, 5);
INSERT INTO measures_topics VALUES ('up.gif', 'Speed', 1, 6);
INSERT INTO measures_topics VALUES ('up.gif', 'Pressure', 1, 7);
INSERT INTO measures_topics VALUES ('up.gif', 'Energy', 1, 8);
INSERT INTO measures_topics VALUES ('up.gif', 'Temperature', 1, 9);

INSERT INTO measures_details VALUES ('m', 'Meter', 'm', 1.0, 1, 1, 1, 1, 1, '', '');
INSERT INTO measures_details VALUES ('km', 'Kilometer', 'm', 1000.0, 2, 0, 1, 1, 1, '', '');
INSERT INTO measures_details VALUES ('cm', 'Centimeter', 'm', 0.01, 3, 0, 1, 1, 1, '', '');
INSERT INTO measures_details VALUES ('mm', 'Millimeter', 'm', 0.001, 4, 0, 1, 1, 1, '', '');
INSERT INTO measures_details VALUES ('mi', 'Mile', 'm', 1609.344, 5, 0, 1, 1, 1, '', '');
INSERT INTO measures_details VALUES ('yd', 'Yard', 'm', 0.9144, 6, 0, 1, 1, 1, '', '');
INSERT INTO measures_details VALUES ('ft', 'Foot', 'm', 0.3048, 7, 0, 1, 1, 1, '', '');
INSERT INTO measures_details VALUES ('in', 'Inch', 'm', 0.0254, 8, 0, 1, 1, 1, '', '');

INSERT INTO measures_details VALUES ('kg', 'Kilogram', 'kg', 1.0, 1, 1, 1, 2, 1, '', '');
INSERT INTO measures_details VALUES ('g', 'Gram', 'kg', 0.001, 2, 0, 1, 2, 1, '', '');
INSERT INTO measures_details VALUES ('t', 'Tonne', 'kg', 1000.0, 3, 0, 1, 2, 1, '', '');
INSERT INTO measures_details VALUES ('lb', 'Pound', 'kg', 0.45359237, 4, 0, 1, 2, 1, '', '');
INSERT INTO measures_details VALUES ('oz', 'Ounce', 'kg', 0.028349523125, 5, 0, 1, 2, 1, '', '');

INSERT INTO measures_details VALUES ('m2', 'Square meter', 'm2', 1.0, 1, 1, 1, 3, 1, '', '');
INSERT INTO measures_details VALUES ('km2', 'Square kilometer', 'm2', 1000000.0, 2, 0, 1, 3, 1, '', '');
INSERT INTO measures_details VALUES ('ha', 'Hectare', 'm2', 10000.0, 3, 0, 1, 3, 1, '', '');
INSERT INTO measures_details VALUES ('acre', 'Acre', 'm2', 4046.8564224, 4, 0, 1, 3, 1, '', '');
INSERT INTO measures_details VALUES ('ft2', 'Square foot', 'm2', 0.09290304, 5, 0, 1, 3, 1, '', '');

INSERT INTO measures_details VALUES ('l', 'Liter', 'l', 1.0, 1, 1, 1, 4, 1, '', '');
INSERT INTO measures_details VALUES ('ml', 'Milliliter', 'l', 0.001, 2, 0, 1, 4, 1, '', '');
INSERT INTO measures_details VALUES ('m3', 'Cubic meter', 'l', 1000.0, 3, 0, 1, 4, 1, '', '');
INSERT INTO measures_details VALUES ('gal', 'Gallon (US)', 'l', 3.785411784, 4, 0, 1, 4, 1, '', '');
INSERT INTO measures_details VALUES ('qt', 'Quart (US)', 'l', 0.946352946, 5, 0, 1, 4, 1, '', '');

INSERT INTO measures_details VALUES ('s', 'Second', 's', 1.0, 1, 1, 1, 5, 1, '', '');
INSERT INTO measures_details VALUES ('min', 'Minute', 's', 60.0, 2, 0, 1, 5, 1, '', '');
INSERT INTO measures_details VALUES ('h', 'Hour', 's', 3600.0, 3, 0, 1, 5, 1, '', '');
INSERT INTO measures_details VALUES ('d', 'Day', 's', 86400.0, 4, 0, 1, 5, 1, '', '');
INSERT INTO measures_details VALUES ('wk', 'Week', 's', 604800.0, 5, 0, 1, 5, 1, '', '');

INSERT INTO measures_details VALUES ('m/s', 'Meter per second', 'm/s', 1.0, 1, 1, 1, 6, 1, '', '');
INSERT INTO measures_details VALUES ('km/h', 'Kilometer per hour', 'm/s', 0.277777777777778, 2, 0, 1, 6, 1, '', '');
INSERT INTO measures_details VALUES ('mph', 'Mile per hour', 'm/s', 0.44704, 3, 0, 1, 6, 1, '', '');
INSERT INTO measures_details VALUES ('kn', 'Knot', 'm/s', 0.514444444444444, 4, 0, 1, 6, 1, '', '');

INSERT INTO measures_details VALUES ('Pa', 'Pascal', 'Pa', 1.0, 1, 1, 1, 7, 1, '', '');
INSERT INTO measures_details VALUES ('kPa', 'Kilopascal', 'Pa', 1000.0, 2, 0, 1, 7, 1, '', '');
INSERT INTO measures_details VALUES ('bar', 'Bar', 'Pa', 100000.0, 3, 0, 1, 7, 1, '', '');
INSERT INTO measures_details VALUES ('atm', 'Atmosphere', 'Pa', 101325.0, 4, 0, 1, 7, 1, '', '');
INSERT INTO measures_details VALUES ('psi', 'Pound per sq. inch', 'Pa', 6894.757293168, 5, 0, 1, 7, 1, '', '');

INSERT INTO measures_details VALUES ('J', 'Joule', 'J', 1.0, 1, 1, 1, 8, 1, '', '');
INSERT INTO measures_details VALUES ('kJ', 'Kilojoule', 'J', 1000.0, 2, 0, 1, 8, 1, '', '');
INSERT INTO measures_details VALUES ('cal', 'Calorie', 'J', 4.184, 3, 0, 1, 8, 1, '', '');
INSERT INTO measures_details VALUES ('kWh', 'Kilowatt hour', 'J', 3600000.0, 4, 0, 1, 8, 1, '', '');
INSERT INTO measures_details VALUES ('BTU', 'British thermal unit', 'J', 1055.05585262, 5, 0, 1, 8, 1, '', '');

INSERT INTO measures_details VALUES ('K', 'Kelvin', 'K', 1.0, 1, 1, 2, 9, 1, '(#X)', '(#R)');
INSERT INTO measures_details VALUES ('C', 'Celsius', 'K', 1.0, 2, 0, 2, 9, 1, '(#X) + 273.15', '(#R) - 273.15');
INSERT INTO measures_details VALUES ('F', 'Fahrenheit', 'K', 1.0, 3, 0, 2, 9, 1, '((#X) - 32.0) * 5.0 / 9.0 + 273.15', '((#R) - 273.15) * 9.0 / 5.0 + 32.0');
INSERT INTO measures_details VALUES ('R', 'Rankine', 'K', 1.0, 4, 0, 2, 9, 1, '(#X) * 5.0 / 9.0', '(#R) * 9.0 / 5.0');
INSERT INTO measures_details VALUES ('Re', 'Reaumur', 'K', 1.0, 5, 0, 2, 9, 1, '(#X) * 1.25 + 273.15', '(#R) * 0.8 - 218.52');
