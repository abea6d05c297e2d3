-- Seed library for the Squeezebox server stand-in (stubs/SlimServer): a small SqueezeCenter/LMS database
-- in the server's own schema (the tables and columns Moose's ScanDB reads). Loaded into SQLite by SlimServer.exe
-- at start and into MariaDB by mariadb.sh. @MUSICROOT@ is replaced by the URL-encoded absolute music root.
CREATE TABLE dbix_migration (name varchar(255) NOT NULL, value varchar(255));
CREATE TABLE metainformation (name varchar(255) NOT NULL DEFAULT '', value varchar(255) NOT NULL DEFAULT '');
CREATE TABLE tracks (id int unsigned NOT NULL PRIMARY KEY, url text NOT NULL, title blob, titlesort text,
  album int unsigned, primary_artist int unsigned, tracknum int unsigned, content_type varchar(255),
  timestamp int unsigned, filesize int unsigned, secs float, disc tinyint unsigned, bitrate float,
  samplerate int unsigned, year smallint(6), audio bool, remote bool, lossless bool, coverid varchar(8));
CREATE TABLE albums (id int unsigned NOT NULL PRIMARY KEY, title blob, titlesort text, contributor int unsigned,
  compilation bool, year smallint(6), artwork varchar(8), disc tinyint unsigned, discc tinyint unsigned);
CREATE TABLE contributors (id int unsigned NOT NULL PRIMARY KEY, name blob, namesort text);
CREATE TABLE contributor_track (role int unsigned NOT NULL, contributor int unsigned NOT NULL, track int unsigned NOT NULL);
CREATE TABLE contributor_album (role int unsigned NOT NULL, contributor int unsigned NOT NULL, album int unsigned NOT NULL);
CREATE TABLE genres (id int unsigned NOT NULL PRIMARY KEY, name blob, namesort text);
CREATE TABLE genre_track (genre int unsigned NOT NULL, track int unsigned NOT NULL);
CREATE TABLE tracks_persistent (id int unsigned NOT NULL PRIMARY KEY, url text NOT NULL, rating tinyint unsigned, playcount int unsigned);
CREATE TABLE playlist_track (id int unsigned NOT NULL PRIMARY KEY, position int unsigned, playlist int unsigned, track int unsigned);
INSERT INTO dbix_migration VALUES ('version','21');
INSERT INTO metainformation VALUES ('lastRescanTime','1300000000'),('isScanning','0');
INSERT INTO genres VALUES (1,'Rock','ROCK'),(2,'Electronic','ELECTRONIC'),(3,'Jazz','JAZZ'),(4,'Pop','POP'),(5,'Folk','FOLK');
INSERT INTO contributors VALUES (1,'Amber Lane','AMBER LANE'),(2,'The Quiet Engines','QUIET ENGINES'),(3,'Sigrún Ólafsdóttir','SIGRUN OLAFSDOTTIR'),(4,'Marco Vettel Trio','MARCO VETTEL TRIO'),(5,'Dana Reyes','DANA REYES'),(6,'Kofi Mensah','KOFI MENSAH'),(7,'Various Artists','VARIOUS ARTISTS');
INSERT INTO albums VALUES (1,'Northern Lights','NORTHERN LIGHTS',1,0,2004,'a1c0e001',NULL,NULL),
  (2,'Harbour Songs','HARBOUR SONGS',1,0,2007,NULL,NULL,NULL),
  (3,'Static Bloom','STATIC BLOOM',2,0,2012,'a1c0e003',NULL,NULL),
  (4,'Ljós','LJÓS',3,0,2010,'a1c0e004',NULL,NULL),
  (5,'Blue Hours','BLUE HOURS',4,NULL,1998,'a1c0e005',1,NULL),
  (6,'Summer Mix 2009','SUMMER MIX 2009',7,1,2009,'a1c0e006',NULL,NULL);
INSERT INTO tracks VALUES (1,'file://@MUSICROOT@/Amber%20Lane/Northern%20Lights/01%20Northern%20Lights.mp3','Northern Lights','NORTHERN LIGHTS',1,1,1,'mp3',1290003600,0,214.6,NULL,320000,44100,2004,1,0,0,'a1c0e001'),
  (2,'file://@MUSICROOT@/Amber%20Lane/Northern%20Lights/02%20Paper%20Boats.mp3','Paper Boats','PAPER BOATS',1,1,2,'mp3',1290007200,0,187.2,NULL,320000,44100,2004,1,0,0,'a1c0e001'),
  (3,'file://@MUSICROOT@/Amber%20Lane/Northern%20Lights/03%20Cold%20Coffee.mp3','Cold Coffee','COLD COFFEE',1,1,3,'mp3',1290010800,0,243.0,NULL,320000,44100,2004,1,0,0,'a1c0e001'),
  (4,'file://@MUSICROOT@/Amber%20Lane/Northern%20Lights/04%20Lantern%20Street.mp3','Lantern Street','LANTERN STREET',1,1,4,'mp3',1290014400,0,199.4,NULL,320000,44100,2004,1,0,0,'a1c0e001'),
  (5,'file://@MUSICROOT@/Amber%20Lane/Northern%20Lights/05%20Last%20Ferry%20Home.mp3','Last Ferry Home','LAST FERRY HOME',1,1,5,'mp3',1290018000,0,301.8,NULL,320000,44100,2004,1,0,0,'a1c0e001'),
  (6,'file://@MUSICROOT@/Amber%20Lane/Harbour%20Songs/01%20Harbour%20Song.mp3','Harbour Song','HARBOUR SONG',2,1,1,'mp3',1290021600,0,176.3,NULL,320000,44100,2007,1,0,0,NULL),
  (7,'file://@MUSICROOT@/Amber%20Lane/Harbour%20Songs/02%20Salt%20and%20Rope.mp3','Salt and Rope','SALT AND ROPE',2,1,2,'mp3',1290025200,0,222.9,NULL,320000,44100,2007,1,0,0,NULL),
  (8,'file://@MUSICROOT@/Amber%20Lane/Harbour%20Songs/03%20The%20Lighthouse%20Keeper.mp3','The Lighthouse Keeper','THE LIGHTHOUSE KEEPER',2,1,3,'mp3',1290028800,0,265.1,NULL,320000,44100,2007,1,0,0,NULL),
  (9,'file://@MUSICROOT@/Amber%20Lane/Harbour%20Songs/04%20Tidewater.mp3','Tidewater','TIDEWATER',2,1,4,'mp3',1290032400,0,190.0,NULL,320000,44100,2007,1,0,0,NULL),
  (10,'file://@MUSICROOT@/Amber%20Lane/Harbour%20Songs/05%20Gulls%20at%20Dawn.mp3','Gulls at Dawn','GULLS AT DAWN',2,1,5,'mp3',1290036000,0,158.7,NULL,320000,44100,2007,1,0,0,NULL),
  (11,'file://@MUSICROOT@/The%20Quiet%20Engines/Static%20Bloom/01%20Static%20Bloom.mp3','Static Bloom','STATIC BLOOM',3,2,1,'mp3',1290039600,0,255.5,NULL,320000,44100,2012,1,0,0,'a1c0e003'),
  (12,'file://@MUSICROOT@/The%20Quiet%20Engines/Static%20Bloom/02%20Signal%20Drift.mp3','Signal Drift','SIGNAL DRIFT',3,2,2,'mp3',1290043200,0,310.2,NULL,320000,44100,2012,1,0,0,'a1c0e003'),
  (13,'file://@MUSICROOT@/The%20Quiet%20Engines/Static%20Bloom/03%20Neon%20Fields.mp3','Neon Fields','NEON FIELDS',3,2,3,'mp3',1290046800,0,198.8,NULL,320000,44100,2012,1,0,0,'a1c0e003'),
  (14,'file://@MUSICROOT@/The%20Quiet%20Engines/Static%20Bloom/04%20Low%20Orbit.mp3','Low Orbit','LOW ORBIT',3,2,4,'mp3',1290050400,0,284.4,NULL,320000,44100,2012,1,0,0,'a1c0e003'),
  (15,'file://@MUSICROOT@/The%20Quiet%20Engines/Static%20Bloom/05%20Afterglow.mp3','Afterglow','AFTERGLOW',3,2,5,'mp3',1290054000,0,236.1,NULL,320000,44100,2012,1,0,0,'a1c0e003'),
  (16,'file://@MUSICROOT@/Sigr%C3%BAn%20%C3%93lafsd%C3%B3ttir/Lj%C3%B3s/01%20Fj%C3%B6llin.mp3','Fjöllin','FJÖLLIN',4,3,1,'mp3',1290057600,0,201.0,NULL,320000,44100,2010,1,0,0,'a1c0e004'),
  (17,'file://@MUSICROOT@/Sigr%C3%BAn%20%C3%93lafsd%C3%B3ttir/Lj%C3%B3s/02%20Nor%C3%B0urlj%C3%B3s.mp3','Norðurljós','NORÐURLJÓS',4,3,2,'mp3',1290061200,0,247.3,NULL,320000,44100,2010,1,0,0,'a1c0e004'),
  (18,'file://@MUSICROOT@/Sigr%C3%BAn%20%C3%93lafsd%C3%B3ttir/Lj%C3%B3s/03%20Heima.mp3','Heima','HEIMA',4,3,3,'mp3',1290064800,0,182.6,NULL,320000,44100,2010,1,0,0,'a1c0e004'),
  (19,'file://@MUSICROOT@/Sigr%C3%BAn%20%C3%93lafsd%C3%B3ttir/Lj%C3%B3s/04%20Vetur.mp3','Vetur','VETUR',4,3,4,'mp3',1290068400,0,229.9,NULL,320000,44100,2010,1,0,0,'a1c0e004'),
  (20,'file://@MUSICROOT@/Sigr%C3%BAn%20%C3%93lafsd%C3%B3ttir/Lj%C3%B3s/05%20%C3%9E%C3%B6gn.mp3','Þögn','ÞÖGN',4,3,5,'mp3',1290072000,0,166.4,NULL,320000,44100,2010,1,0,0,'a1c0e004'),
  (21,'file://@MUSICROOT@/Marco%20Vettel%20Trio/Blue%20Hours/01%20Blue%20Hours.mp3','Blue Hours','BLUE HOURS',5,4,1,'mp3',1290075600,0,342.5,1,320000,44100,1998,1,0,0,'a1c0e005'),
  (22,'file://@MUSICROOT@/Marco%20Vettel%20Trio/Blue%20Hours/02%20Midnight%20Walk.mp3','Midnight Walk','MIDNIGHT WALK',5,4,2,'mp3',1290079200,0,288.0,1,320000,44100,1998,1,0,0,'a1c0e005'),
  (23,'file://@MUSICROOT@/Marco%20Vettel%20Trio/Blue%20Hours/03%20Caf%C3%A9%20Noir.mp3','Café Noir','CAFÉ NOIR',5,4,3,'mp3',1290082800,0,305.7,1,320000,44100,1998,1,0,0,'a1c0e005'),
  (24,'file://@MUSICROOT@/Marco%20Vettel%20Trio/Blue%20Hours/04%20Late%20Set.mp3','Late Set','LATE SET',5,4,4,'mp3',1290086400,0,412.2,1,320000,44100,1998,1,0,0,'a1c0e005'),
  (25,'file://@MUSICROOT@/Marco%20Vettel%20Trio/Blue%20Hours/05%20Last%20Call.mp3','Last Call','LAST CALL',5,4,5,'mp3',1290090000,0,267.9,1,320000,44100,1998,1,0,0,'a1c0e005'),
  (26,'file://@MUSICROOT@/Various%20Artists/Summer%20Mix%202009/01%20Sunlit.mp3','Sunlit','SUNLIT',6,1,1,'mp3',1290093600,0,203.3,NULL,320000,44100,2009,1,0,0,'a1c0e006'),
  (27,'file://@MUSICROOT@/Various%20Artists/Summer%20Mix%202009/02%20Weekend%20Drive.mp3','Weekend Drive','WEEKEND DRIVE',6,5,2,'mp3',1290097200,0,219.0,NULL,320000,44100,2009,1,0,0,'a1c0e006'),
  (28,'file://@MUSICROOT@/Various%20Artists/Summer%20Mix%202009/03%20Pulse.mp3','Pulse','PULSE',6,2,3,'mp3',1290100800,0,241.6,NULL,320000,44100,2009,1,0,0,'a1c0e006'),
  (29,'file://@MUSICROOT@/Various%20Artists/Summer%20Mix%202009/04%20Accra%20Nights.mp3','Accra Nights','ACCRA NIGHTS',6,6,4,'mp3',1290104400,0,256.2,NULL,320000,44100,2009,1,0,0,'a1c0e006'),
  (30,'file://@MUSICROOT@/Various%20Artists/Summer%20Mix%202009/05%20Sumar.mp3','Sumar','SUMAR',6,3,5,'mp3',1290108000,0,188.5,NULL,320000,44100,2009,1,0,0,'a1c0e006'),
  (31,'file://@MUSICROOT@/Various%20Artists/Summer%20Mix%202009/06%20Slow%20Tide.mp3','Slow Tide','SLOW TIDE',6,4,6,'mp3',1290111600,0,274.1,NULL,320000,44100,2009,1,0,0,'a1c0e006'),
  (100,'file://@MUSICROOT@/Evening.m3u','Evening','EVENING',NULL,NULL,NULL,'m3u',1290115200,0,NULL,NULL,NULL,NULL,NULL,0,0,0,NULL);
INSERT INTO contributor_track VALUES (1,1,1),(1,1,2),(1,1,3),(1,1,4),(1,1,5),(1,1,6),(1,1,7),(1,1,8),(1,1,9),(1,1,10),(1,2,11),(1,2,12),(1,2,13),(1,2,14),(1,2,15),(1,3,16),(1,3,17),(1,3,18),(1,3,19),(1,3,20),(1,4,21),(1,4,22),(1,4,23),(1,4,24),(1,4,25),(1,1,26),(1,5,27),(1,2,28),(1,6,29),(1,3,30),(1,4,31);
INSERT INTO contributor_album VALUES (1,1,1),(1,1,2),(1,2,3),(1,3,4),(1,4,5),(1,1,6),(1,5,6),(1,2,6),(1,6,6),(1,3,6),(1,4,6),(5,7,6);
INSERT INTO genre_track VALUES (1,1),(1,2),(1,3),(1,4),(1,5),(5,6),(5,7),(5,8),(5,9),(5,10),(2,11),(2,12),(2,13),(2,14),(2,15),(2,16),(2,17),(2,18),(2,19),(2,20),(3,21),(3,22),(3,23),(3,24),(3,25),(4,26),(4,27),(4,28),(4,29),(4,30),(4,31);
INSERT INTO tracks_persistent VALUES (1,'file://@MUSICROOT@/Amber%20Lane/Northern%20Lights/01%20Northern%20Lights.mp3',80,12),(7,'file://@MUSICROOT@/Amber%20Lane/Harbour%20Songs/02%20Salt%20and%20Rope.mp3',60,4),(14,'file://@MUSICROOT@/The%20Quiet%20Engines/Static%20Bloom/04%20Low%20Orbit.mp3',100,21),(23,'file://@MUSICROOT@/Marco%20Vettel%20Trio/Blue%20Hours/03%20Caf%C3%A9%20Noir.mp3',40,2);
INSERT INTO playlist_track VALUES (1,0,100,3),(2,1,100,12),(3,2,100,20),(4,3,100,27),(5,4,100,31);
