-- The network database the app copies on first start (Assets/ATMDB.db), at schema version 5
-- (Inizializzazione.DBSchemaVersion). A small made-up network: 3 metro lines, 1 tram, 2 bus
-- lines and 1 radiobus line, with their stops, a few other points and the app settings.
-- Tables and columns are those that SQLite-net makes from the classes in BL/Entity.
-- Build: rm -f ATMDB.db && sqlite3 ATMDB.db < ATMDB.sql

CREATE TABLE "ConfigParameter" ("Key" varchar, "RawStringValue" varchar);
CREATE TABLE "InfoTabelle" ("Id" integer primary key not null, "Name" varchar, "last_Update" varchar);
CREATE TABLE "PoiType" ("id" integer primary key not null, "sort" integer, "deleted" integer, "visible" integer,
  "enabled" integer, "bhomeflag" integer, "islayer" integer, "layercolor" varchar, "IndVisualizzaSuMappa" integer,
  "IndVisualizzaSuMappaAlternate" integer, "url_provider" varchar, "url_detail" varchar);
CREATE TABLE "Poi" ("id" integer primary key not null, "poi_id" integer, "poi_object_id" varchar, "poi_type" integer,
  "title" varchar, "descr" varchar, "lat" float, "lon" float, "deleted" integer, "visible" integer, "terminal" integer,
  "PoiJsonDetail" varchar);
CREATE TABLE "Linee" ("id" integer primary key not null, "line_id" varchar, "name" varchar, "descr" varchar,
  "veletta" varchar, "descrHTML" varchar, "line_type" integer);
CREATE TABLE "PoiLinea" ("id" integer primary key not null, "line_id" integer, "poi_id" integer, "sort" integer,
  "lorradex_stop_id" varchar, "terminal" integer);
CREATE INDEX "PoiLinea_line_id" on "PoiLinea"("line_id");
CREATE INDEX "PoiLinea_poi_id" on "PoiLinea"("poi_id");
CREATE TABLE "Layers" ("id" integer primary key not null, "poi_type" integer, "geojson" varchar, "lat_min" float,
  "lat_max" float, "lon_min" float, "lon_max" float);
CREATE INDEX "Layers_id" on "Layers"("id");
CREATE TABLE "NewsInfoTraffico" ("id" integer primary key not null, "title" varchar, "descr" varchar, "lines" varchar,
  "tsdatepublish" varchar);
CREATE TABLE "NewsTwitter" ("id" integer primary key not null, "title" varchar, "tsdatepublish" varchar);

-- Last update of each table ("yyyy-MM-ddTHH:mm:ss"); the greatest one is sent to the update service.
INSERT INTO InfoTabelle VALUES
 (1, 'ConfigParameter', '2025-01-15T06:00:00'),
 (2, 'PoiType', '2025-01-15T06:00:00'),
 (3, 'Poi', '2025-01-15T06:00:00'),
 (4, 'Linee', '2025-01-15T06:00:00'),
 (5, 'PoiLinea', '2025-01-15T06:00:00'),
 (6, 'Layers', '2025-01-15T06:00:00'),
 (7, 'NewsInfoTraffico', '2025-01-15T06:00:00'),
 (8, 'NewsTwitter', '2025-01-15T06:00:00');

-- Point types: 10 metro station, 11 surface stop (tram, bus), 27 radiobus stop, 20 ticket point,
-- 21 parking, 22 info point (its points open their type's url_detail page: {0} language,
-- {1} stop code, {2} platform), 30 cycle lanes (a map layer), 40 bike sharing (points asked to
-- the service through url_provider; url_detail is the detail page: {0} language, {1} point id,
-- {2} platform).
-- Columns: id, sort, deleted, visible, enabled, bhomeflag, islayer, layercolor,
-- IndVisualizzaSuMappa, IndVisualizzaSuMappaAlternate, url_provider, url_detail.
INSERT INTO PoiType VALUES
 (10, 1, 0, 1, 1, 1, 0, NULL, 1, 1, NULL, NULL),
 (11, 2, 0, 1, 1, 1, 0, NULL, 1, 1, NULL, NULL),
 (27, 3, 0, 1, 1, 1, 0, NULL, 0, 1, NULL, NULL),
 (20, 4, 0, 1, 1, 0, 0, NULL, 1, 0, NULL, NULL),
 (21, 5, 0, 1, 1, 0, 0, NULL, 0, 0, NULL, NULL),
 (22, 8, 0, 1, 1, 0, 0, NULL, 1, 0, NULL, 'https://help.lorradex.example/{0}/infopoint/{1}?os={2}'),
 (30, 6, 0, 1, 1, 0, 1, '#2E7D32', 0, 0, NULL, NULL),
 (40, 7, 0, 1, 1, 0, 0, NULL, 0, 0, '/v1/{language}/poi/custom/{idPoiType}/{nwLat}/{nwLon}/{seLat}/{seLon}',
  'https://help.lorradex.example/{0}/bikesharing/{1}?os={2}');

-- Points: poi_id is the point's own id, poi_object_id its stop code (numeric, PoiLinea.lorradex_stop_id).
-- Columns: id, poi_id, poi_object_id, poi_type, title, descr, lat, lon, deleted, visible, terminal, PoiJsonDetail.
INSERT INTO Poi VALUES
 (101, 1101, '10101', 10, 'Parco Ovest', 'M1', 45.4680, 9.1500, 0, 1, 1, NULL),
 (102, 1102, '10102', 10, 'Via dei Tigli', 'M1 M3', 45.4665, 9.1650, 0, 1, 0, NULL),
 (103, 1103, '10103', 10, 'Piazza Centrale', 'M1 M2', 45.4642, 9.1900, 0, 1, 0,
  '{"Ascensore":"Ascensore dalla strada all''atrio, uscita Piazza Centrale"}'),
 (104, 1104, '10104', 10, 'Porta Est', 'M1', 45.4660, 9.2100, 0, 1, 0, NULL),
 (105, 1105, '10105', 10, 'Borgo Orientale', 'M1', 45.4700, 9.2300, 0, 1, 1, NULL),
 (106, 1106, '10106', 10, 'Stazione Nord', 'M2', 45.4850, 9.2040, 0, 1, 1, NULL),
 (107, 1107, '10107', 10, 'Viale Giardini', 'M2', 45.4760, 9.1980, 0, 1, 0, NULL),
 (108, 1108, '10108', 10, 'Ponte Antico', 'M2', 45.4520, 9.1800, 0, 1, 0, NULL),
 (109, 1109, '10109', 10, 'Navigli Sud', 'M2', 45.4400, 9.1720, 0, 1, 1, NULL),
 (110, 1110, '10110', 10, 'Lago Alto', 'M3', 45.4900, 9.1700, 0, 1, 1, NULL),
 (111, 1111, '10111', 10, 'Università', 'M3', 45.4780, 9.1680, 0, 1, 0, NULL),
 (112, 1112, '10112', 10, 'Campo Sportivo', 'M3', 45.4500, 9.1600, 0, 1, 1, NULL),
 (201, 1201, '10201', 11, 'Stazione Nord', 'Tram 9', 45.4845, 9.2052, 0, 1, 1, NULL),
 (202, 1202, '10202', 11, 'Via Roma', 'Tram 9, Bus 54', 45.4750, 9.2000, 0, 1, 0, NULL),
 (203, 1203, '10203', 11, 'Piazza Centrale', 'Tram 9', 45.4637, 9.1908, 0, 1, 0, NULL),
 (204, 1204, '10204', 11, 'Corso Italia', 'Tram 9', 45.4560, 9.1900, 0, 1, 0, NULL),
 (205, 1205, '10205', 11, 'Porta Sud', 'Tram 9, Bus 401', 45.4450, 9.1880, 0, 1, 1, NULL),
 (206, 1206, '10206', 11, 'Porta Est', 'Bus 54', 45.4655, 9.2108, 0, 1, 1, NULL),
 (207, 1207, '10207', 11, 'Università', 'Bus 54', 45.4776, 9.1692, 0, 1, 0, NULL),
 (208, 1208, '10208', 11, 'Parco Ovest', 'Bus 54', 45.4686, 9.1494, 0, 1, 1, NULL),
 (209, 1209, '10209', 11, 'Borgo San Pietro', 'Bus 401', 45.4200, 9.1800, 0, 1, 0, NULL),
 (210, 1210, '10210', 11, 'Cascina Nuova', 'Bus 401', 45.4000, 9.1850, 0, 1, 1, NULL),
 (211, 1211, '10211', 11, 'Via dei Mille', 'Bus 54', 45.4700, 9.2150, 0, 1, 0, NULL),
 (212, 1212, '10212', 11, 'Largo Fiera', 'Bus 54', 45.4740, 9.2080, 0, 1, 0, NULL),
 (301, 1301, '10301', 27, 'Borgo Orientale', 'Radiobus Q1', 45.4706, 9.2312, 0, 1, 1, NULL),
 (302, 1302, '10302', 27, 'Via delle Rose', 'Radiobus Q1', 45.4750, 9.2350, 0, 1, 0, NULL),
 (303, 1303, '10303', 27, 'Piazza del Mercato', 'Radiobus Q1', 45.4680, 9.2400, 0, 1, 0, NULL),
 (401, 1401, '10401', 20, 'Edicola Piazza Centrale', 'Biglietti e abbonamenti', 45.4646, 9.1912, 0, 1, 0,
  '{"Indirizzo":"Piazza Centrale 2","Orari":"06:00 - 20:00"}'),
 (402, 1402, '10402', 20, 'Tabaccheria Via Roma', 'Biglietti', 45.4754, 9.2010, 0, 1, 0,
  '{"Indirizzo":"Via Roma 15","Orari":"07:00 - 19:30"}'),
 (403, 1403, '10403', 21, 'Parcheggio Stazione Nord', 'Parcheggio di interscambio', 45.4862, 9.2065, 0, 1, 0,
  '{"Posti":"350","Orari":"24 ore su 24"}'),
 (404, 1404, '10404', 21, 'Parcheggio Campo Sportivo', 'Parcheggio di interscambio', 45.4494, 9.1588, 0, 1, 0,
  '{"Posti":"120","Orari":"05:30 - 01:00"}'),
 (405, 1405, '10405', 22, 'Infopoint Piazza Centrale', 'Informazioni e abbonamenti', 45.4640, 9.1895, 0, 1, 0, NULL);

-- Lines; line_type: 1 metro, 2 urban (tram and bus), 3 interurban, 7 radiobus.
INSERT INTO Linee VALUES
 (1, 'M1', 'M1', 'Linea M1 Parco Ovest - Borgo Orientale', 'Borgo Orientale', '<p>Linea M1: Parco Ovest - Borgo Orientale, dalle 5:30 alle 0:30.</p>', 1),
 (2, 'M2', 'M2', 'Linea M2 Stazione Nord - Navigli Sud', 'Navigli Sud', '<p>Linea M2: Stazione Nord - Navigli Sud, dalle 5:30 alle 0:30.</p>', 1),
 (3, 'M3', 'M3', 'Linea M3 Lago Alto - Campo Sportivo', 'Campo Sportivo', '<p>Linea M3: Lago Alto - Campo Sportivo, dalle 6:00 alle 0:30.</p>', 1),
 (10, '9', '9', 'Tram 9 Stazione Nord - Porta Sud', 'Porta Sud', '<p>Tram 9: Stazione Nord - Porta Sud.</p>', 2),
 (20, '54', '54', 'Bus 54 Porta Est - Parco Ovest', 'Parco Ovest', '<p>Bus 54: Porta Est - Parco Ovest.</p>', 2),
 (21, '401', '401', 'Bus 401 Porta Sud - Cascina Nuova', 'Cascina Nuova', '<p>Bus 401: Porta Sud - Cascina Nuova.</p>', 3),
 (30, 'Q1', 'Q1', 'Radiobus Q1 Borgo Orientale', 'Borgo Orientale', '<p>Radiobus di quartiere Q1, dalle 22:00 alle 2:00.</p>', 7);

-- Stops of each line in order (sort 1..n); id is the stop id of the status service
-- (line id * 100 + sort); terminal marks the first and last stops. Sort 0: a line's alternative
-- path (bus 54 by Via dei Mille and Largo Fiera; ids from line id * 100 + 91).
-- Columns: id, line_id, poi_id, sort, lorradex_stop_id, terminal.
INSERT INTO PoiLinea VALUES
 (101, 1, 101, 1, '10101', 1), (102, 1, 102, 2, '10102', 0), (103, 1, 103, 3, '10103', 0),
 (104, 1, 104, 4, '10104', 0), (105, 1, 105, 5, '10105', 1),
 (201, 2, 106, 1, '10106', 1), (202, 2, 107, 2, '10107', 0), (203, 2, 103, 3, '10103', 0),
 (204, 2, 108, 4, '10108', 0), (205, 2, 109, 5, '10109', 1),
 (301, 3, 110, 1, '10110', 1), (302, 3, 111, 2, '10111', 0), (303, 3, 102, 3, '10102', 0),
 (304, 3, 112, 4, '10112', 1),
 (1001, 10, 201, 1, '10201', 1), (1002, 10, 202, 2, '10202', 0), (1003, 10, 203, 3, '10203', 0),
 (1004, 10, 204, 4, '10204', 0), (1005, 10, 205, 5, '10205', 1),
 (2001, 20, 206, 1, '10206', 1), (2002, 20, 202, 2, '10202', 0), (2003, 20, 207, 3, '10207', 0),
 (2004, 20, 208, 4, '10208', 1), (2091, 20, 211, 0, '10211', 0), (2092, 20, 212, 0, '10212', 0),
 (2101, 21, 205, 1, '10205', 1), (2102, 21, 209, 2, '10209', 0), (2103, 21, 210, 3, '10210', 1),
 (3001, 30, 301, 1, '10301', 1), (3002, 30, 302, 2, '10302', 0), (3003, 30, 303, 3, '10303', 0);

-- A cycle lane along Viale Giardini (coordinates are lon, lat).
INSERT INTO Layers VALUES
 (1, 30, '{"Features":{"Type":"Feature","Geometry":{"Type":"LineString","Coordinates":[[9.1985,45.4800],[9.1980,45.4760],[9.1950,45.4700],[9.1905,45.4650]]},"Properties":{}}}',
  45.4650, 45.4800, 9.1905, 9.1985);

-- Settings read by SharedUtility.ReloadConfig. Pages are on reserved example hosts; the
-- route codes (option, transport mean) are what the journey service takes.
INSERT INTO ConfigParameter VALUES
 ('Route.AllOption.IT', '{"Più veloce":0,"Meno cambi":1,"Meno a piedi":2}'),
 ('Route.AllOption.EN', '{"Fastest":0,"Fewest changes":1,"Least walking":2}'),
 ('Route.TransportMean.IT', '{"Tutti i mezzi":0,"Solo metropolitana":1,"Solo superficie":2}'),
 ('Route.TransportMean.EN', '{"All means":0,"Metro only":1,"Surface only":2}'),
 ('CalcolaPercorso.Msg.FuoriOrario', '{"since":"01:30","until":"05:00","msg_it":"A quest''ora la metropolitana è chiusa: il percorso può usare solo le linee notturne.","msg_en":"The metro is closed at this time: the journey can only use the night lines."}'),
 ('Info.URL.IT', 'https://help.lorradex.example/it/info.html'),
 ('Info.URL.EN', 'https://help.lorradex.example/en/info.html'),
 ('Push.Registration.Tag.IT', '[{"title":"Avvisi di servizio","tag":"alert"},{"title":"Metropolitana","tag":"metro"}]'),
 ('Push.Registration.Tag.EN', '[{"title":"Service alerts","tag":"alert_en"},{"title":"Metro","tag":"metro_en"}]'),
 ('Push.NotificationHub.Name', 'lorradex-hub'),
 ('Push.ConnectionString.Listen', 'Endpoint=sb://push.lorradex.example/;SharedAccessKeyName=Listen;SharedAccessKey=placeholder'),
 ('Lines.MaxSelection', '3'),
 ('Recents.CountMax', '5'),
 ('Poi.Stops', '10,11,27'),
 ('Maps.Tile.MaxZ', '18'),
 ('Url.To.Open.In.App', '(lorradex.example)'),
 ('Ticketing.MembershipUrl', 'https://account.lorradex.example/{0}/register'),
 ('Ticketing.ConvalidaGiornalieroTimer', '60000'),
 ('Ticketing.Wallet.Help.IT', 'https://help.lorradex.example/it/wallet.html'),
 ('Ticketing.Wallet.Help.EN', 'https://help.lorradex.example/en/wallet.html'),
 ('Ticketing.Tickets.Help.IT', 'https://help.lorradex.example/it/tickets.html'),
 ('Ticketing.Tickets.Help.EN', 'https://help.lorradex.example/en/tickets.html'),
 ('Ticketing.TravelCards.Help.IT', 'https://help.lorradex.example/it/travel-cards.html'),
 ('Ticketing.TravelCards.Help.EN', 'https://help.lorradex.example/en/travel-cards.html'),
 ('Ticketing.SMS.Enabled', '1'),
 ('Ticketing.SMS.Phonenumber', '4800000'),
 ('Ticketing.SMS.Tickets.IT', '[{"descr":"Biglietto ordinario","price":"2,00 €","message":"BIGLIETTO"}]'),
 ('Ticketing.SMS.Tickets.EN', '[{"descr":"Single ticket","price":"€ 2.00","message":"BIGLIETTO"}]'),
 ('Ticketing.Text', '{"Login":{"it":"Entra per comprare biglietti e ricaricare abbonamenti.","en":"Sign in to buy tickets and load passes."},"Ticket":{"it":"Compra qui i biglietti per la rete.","en":"Buy tickets for the network here."},"TravelCard":{"it":"Ricarica qui l''abbonamento della tua tessera.","en":"Load the pass of your card here."},"SMS":{"it":"Compra un biglietto con il credito telefonico.","en":"Buy a ticket with your phone credit."},"SMSDetail":{"it":"Da qui prepari l''SMS per comprare un biglietto da 2,00 €.","en":"Here you prepare the SMS to buy a 2.00 € ticket."},"QRUsageTitle":{"it":"Avvicina il telefono al lettore","en":"Bring your phone close to the reader"},"QRUsageMessage":{"it":"Tienilo fermo, ad almeno 5 centimetri.","en":"Keep it steady at least 5 cm away."},"QRUsageImage":{"it":"https://help.lorradex.example/img/qr_istruzioni.jpg","en":"https://help.lorradex.example/img/qr_instructions.jpg"}}'),
 ('Accodami.Help.IT', 'https://help.lorradex.example/it/lorradex-point.html'),
 ('Accodami.Help.EN', 'https://help.lorradex.example/en/lorradex-point.html'),
 ('LORRADEXPoint.UserMaxTickets', '3'),
 ('Radiobus.Help.IT', 'https://help.lorradex.example/it/radiobus.html'),
 ('Radiobus.Help.EN', 'https://help.lorradex.example/en/radiobus.html'),
 ('Radiobus.Phonenumber', '0200000000'),
 ('Radiobus.MaxSeats', '4'),
 ('Radiobus.ServiceMaxBookDays', '7'),
 ('Radiobus.Capolinea.Help.IT', 'https://help.lorradex.example/it/radiobus-capolinea.html'),
 ('Radiobus.Capolinea.Help.EN', 'https://help.lorradex.example/en/radiobus-terminus.html'),
 ('Radiobus.Fermata.Help.IT', 'https://help.lorradex.example/it/radiobus-fermata.html'),
 ('Radiobus.Fermata.Help.EN', 'https://help.lorradex.example/en/radiobus-stop.html'),
 ('Radiobus.Timetable.PDF.Url', 'https://help.lorradex.example/radiobus/{0}/{1}.pdf'),
 ('rdq.time.begin', '22:00'),
 ('rdq.time.end', '02:00'),
 ('STIMB.Help.IT', 'https://help.lorradex.example/it/tariffe.html'),
 ('STIMB.Help.EN', 'https://help.lorradex.example/en/fares.html'),
 ('AreaRiservata.Help.IT', 'https://help.lorradex.example/it/area-riservata.html'),
 ('AreaRiservata.Help.EN', 'https://help.lorradex.example/en/reserved-area.html'),
 ('People.Counting.URL.Info.IT', 'https://help.lorradex.example/it/affollamento.html'),
 ('People.Counting.URL.Info.EN', 'https://help.lorradex.example/en/crowding.html'),
 ('Splash.Special90', 'false');
