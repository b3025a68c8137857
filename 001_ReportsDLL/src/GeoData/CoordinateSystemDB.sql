-- CoordinateSystemDB.db3 in its plainest form (stand-in for JAVAD's coordinate system database):
-- one table of coordinate system id, zone and datum text. A datum text is a PROJ CRS definition;
-- these are PROJ's own (projinfo EPSG:<code> -o PROJ), the EPSG code beside each row.
-- CSTransLib's fetchTransList answers the Datum of the target CSID and CSZN.
-- The build turns this file into CoordinateSystemDB.db3: sqlite3 CoordinateSystemDB.db3 < CoordinateSystemDB.sql
CREATE TABLE CoordinateSystems
(
    CSID TEXT NOT NULL,
    CSZN TEXT NOT NULL,
    Datum TEXT NOT NULL,
    PRIMARY KEY (CSID, CSZN)
);
INSERT INTO CoordinateSystems VALUES
-- EPSG:6429 NAD83(2011) / Colorado North
('CSG_NAD_83_2011', 'Colorado North', '+proj=lcc +lat_0=39.3333333333333 +lon_0=-105.5 +lat_1=40.7833333333333 +lat_2=39.7166666666667 +x_0=914401.8289 +y_0=304800.6096 +ellps=GRS80 +towgs84=0,0,0,0,0,0,0 +units=m +no_defs +type=crs'),
-- EPSG:6427 NAD83(2011) / Colorado Central
('CSG_NAD_83_2011', 'Colorado Central', '+proj=lcc +lat_0=37.8333333333333 +lon_0=-105.5 +lat_1=39.75 +lat_2=38.45 +x_0=914401.8289 +y_0=304800.6096 +ellps=GRS80 +towgs84=0,0,0,0,0,0,0 +units=m +no_defs +type=crs'),
-- EPSG:6419 NAD83(2011) / California zone 3
('CSG_NAD_83_2011', 'California 3', '+proj=lcc +lat_0=36.5 +lon_0=-120.5 +lat_1=38.4333333333333 +lat_2=37.0666666666667 +x_0=2000000 +y_0=500000 +ellps=GRS80 +towgs84=0,0,0,0,0,0,0 +units=m +no_defs +type=crs'),
-- EPSG:6339 NAD83(2011) / UTM zone 10N
('CSG_NAD_83_2011', 'UTM 10N', '+proj=utm +zone=10 +ellps=GRS80 +towgs84=0,0,0,0,0,0,0 +units=m +no_defs +type=crs'),
-- EPSG:6342 NAD83(2011) / UTM zone 13N
('CSG_NAD_83_2011', 'UTM 13N', '+proj=utm +zone=13 +ellps=GRS80 +towgs84=0,0,0,0,0,0,0 +units=m +no_defs +type=crs');
