-- Prefs (prefDB, EnglishRPGPref.bytes): the key/value tables behind IxdaLixPlayerPrefs.
-- key is the primary key, so the bulk inserts fail per row on an existing key and fall back to Put.

CREATE TABLE IntPref (key TEXT PRIMARY KEY NOT NULL, value INTEGER);
CREATE TABLE FloatPref (key TEXT PRIMARY KEY NOT NULL, value REAL);
CREATE TABLE StringPref (key TEXT PRIMARY KEY NOT NULL, value TEXT);
