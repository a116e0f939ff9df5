-- The debug tools (J92-J97). ProvinceDataCheck wants every province's area in the Area table: area 12
-- (EnumArea.Event) holds the event province 8101; no library shelf (hasLibrary 0), no prerequisite.
INSERT INTO Area VALUES (12, 'Festival', 'まつり', 0, 0, 0, 0, 0, 0);
