-- The map (jobs J20-J29): areas and provinces the map parts show (ids = EnumArea / EnumProvince).
-- Area 2 opens when area 1 is cleared; area 10 (the islands) shows once stage 5 is cleared.
INSERT INTO Area VALUES (2, 'River Lands', 'かわの国', 0, 0, 1, 0, 0, 1);
INSERT INTO Area VALUES (10, 'Far Islands', 'はなれ島', 0, 0, 0, 0, 0, 0);
-- Province 2 opens when province 1 is cleared.
INSERT INTO Province VALUES (2, 1, 2, 0, 'Oak Hill', 'かしの丘', 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 2);
INSERT INTO Province VALUES (11, 2, 1, 0, 'Reed Bank', 'あしの岸', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1);
INSERT INTO Province VALUES (10, 10, 1, 0, 'Father Isle', 'ちち島', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1);
