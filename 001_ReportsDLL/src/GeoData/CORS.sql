-- CORS.csbdb in its plainest form (stand-in for JAVAD's zone database): the tables that
-- CoordSysByCoord.GetCoord queries. A zone is an outline (MyCounters) with its bounding box
-- (MyRTreeTable); an object (MyObjects, MyObjectsData) ties the outline to a FIPS zone, and CSIDS
-- names the coordinate system (CSID, CSZN) that CoordinateSystemDB.db3 holds for that zone.
-- X is the northing and Y the easting that CoordSysByCoord.BLH2NEU gives (Mercator on the WGS 84
-- ellipsoid: X = a/2*ln((1+sinB)/(1-sinB)*((1-e sinB)/(1+e sinB))^e), Y = a*L, B and L in radians),
-- rounded to metres, from the latitude, longitude corners (degrees) written beside them.
-- The outlines are approximate.
-- The build turns this file into CORS.csbdb: sqlite3 CORS.csbdb < CORS.sql
CREATE TABLE MyCounters (Id INTEGER NOT NULL, Ord INTEGER NOT NULL, X REAL NOT NULL, Y REAL NOT NULL, PRIMARY KEY (Id, Ord));
CREATE TABLE MyRTreeTable (Id INTEGER PRIMARY KEY, minX REAL, maxX REAL, minY REAL, maxY REAL);
CREATE TABLE MyObjects (Id INTEGER PRIMARY KEY, CId INTEGER NOT NULL);
CREATE TABLE MyObjectsData (Id INTEGER PRIMARY KEY, FIPSZONE INTEGER NOT NULL);
CREATE TABLE CSIDS (FIPS INTEGER PRIMARY KEY, CSID TEXT, CSZN TEXT, VCSID TEXT, VCSZN TEXT, GID TEXT, Name TEXT);

-- 1: NAD83(2011) / Colorado North (FIPS 0501)
INSERT INTO MyCounters VALUES (1, 1, 4984303, -12139390); -- 41.00, -109.05
INSERT INTO MyCounters VALUES (1, 2, 4984303, -11360154); -- 41.00, -102.05
INSERT INTO MyCounters VALUES (1, 3, 4838471, -11360154); -- 40.00, -102.05
INSERT INTO MyCounters VALUES (1, 4, 4838471, -12139390); -- 40.00, -109.05
INSERT INTO MyRTreeTable VALUES (1, 4838471, 4984303, -12139390, -11360154);
INSERT INTO MyObjects VALUES (1, 1);
INSERT INTO MyObjectsData VALUES (1, 501);
INSERT INTO CSIDS VALUES (501, 'CSG_NAD_83_2011', 'Colorado North', '', '', '', 'NAD83(2011) / Colorado North');

-- 2: NAD83(2011) / Colorado Central (FIPS 0502)
INSERT INTO MyCounters VALUES (2, 1, 4838471, -12139390); -- 40.00, -109.05
INSERT INTO MyCounters VALUES (2, 2, 4838471, -11360154); -- 40.00, -102.05
INSERT INTO MyCounters VALUES (2, 3, 4609543, -11360154); -- 38.40, -102.05
INSERT INTO MyCounters VALUES (2, 4, 4609543, -12139390); -- 38.40, -109.05
INSERT INTO MyRTreeTable VALUES (2, 4609543, 4838471, -12139390, -11360154);
INSERT INTO MyObjects VALUES (2, 2);
INSERT INTO MyObjectsData VALUES (2, 502);
INSERT INTO CSIDS VALUES (502, 'CSG_NAD_83_2011', 'Colorado Central', '', '', '', 'NAD83(2011) / Colorado Central');

-- 3: NAD83(2011) / California zone 3 (FIPS 0403)
INSERT INTO MyCounters VALUES (3, 1, 4598233, -13694524); -- 38.32, -123.02
INSERT INTO MyCounters VALUES (3, 2, 4567194, -13603242); -- 38.10, -122.20
INSERT INTO MyCounters VALUES (3, 3, 4595407, -13525318); -- 38.30, -121.50
INSERT INTO MyCounters VALUES (3, 4, 4652070, -13358339); -- 38.70, -120.00
INSERT INTO MyCounters VALUES (3, 5, 4652070, -13313811); -- 38.70, -119.60
INSERT INTO MyCounters VALUES (3, 6, 4477430, -13116776); -- 37.46, -117.83
INSERT INTO MyCounters VALUES (3, 7, 4385668, -13280415); -- 36.80, -119.30
INSERT INTO MyCounters VALUES (3, 8, 4399520, -13558714); -- 36.90, -121.80
INSERT INTO MyCounters VALUES (3, 9, 4427278, -13619940); -- 37.10, -122.35
INSERT INTO MyCounters VALUES (3, 10, 4525019, -13642204); -- 37.80, -122.55
INSERT INTO MyRTreeTable VALUES (3, 4385668, 4652070, -13694524, -13116776);
INSERT INTO MyObjects VALUES (3, 3);
INSERT INTO MyObjectsData VALUES (3, 403);
INSERT INTO CSIDS VALUES (403, 'CSG_NAD_83_2011', 'California 3', '', '', '', 'NAD83(2011) / California zone 3');
