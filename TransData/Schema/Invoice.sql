-- The invoice database ("Invoice"): DataHelper creates Data\Invoice.db from this script.
-- t29u, t32u and t37 are listed by month in the former-years management; it deletes a range of
-- months from all six tables by ide_issudate. t33u and us33 also hold the special and common
-- invoices' lines and goods lines; invoicefilelog is cleared by month before a month is re-read.
CREATE TABLE t29u (ide_issudate DATETIME, ide_setno TEXT);
CREATE TABLE t32u (ide_issudate DATETIME, ide_setno TEXT);
CREATE TABLE t37 (ide_issudate DATETIME, ide_setno TEXT);
CREATE TABLE info2011 (ide_issudate DATETIME, ide_setno TEXT);
CREATE TABLE t33u (ide_issudate DATETIME, ide_setno TEXT, invtype TEXT, typecode TEXT, lineno TEXT, linetype TEXT, warename TEXT, taxitem TEXT,
                   standard TEXT, amount TEXT, taxrate TEXT, tax TEXT, unit TEXT, number TEXT, price TEXT, taxtag TEXT);
CREATE TABLE us33 (ide_issudate DATETIME, ide_setno TEXT, invtype TEXT, typecode TEXT, lineno TEXT, warename TEXT, taxitem TEXT,
                   standard TEXT, amount TEXT, taxrate TEXT, tax TEXT, unit TEXT, number TEXT, price TEXT, taxtag TEXT);
CREATE TABLE invoicefilelog (LastOperationTime DATETIME);
