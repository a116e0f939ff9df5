
-- Cards for the card screens (team menu, decks, strengthen, evolve, limit break, sell, library, shop).
-- 4 and 157-160 are the cards of the card shop's bundles 9001 (1, 2, 3, 4) and 9002 (157-160).
-- stageId -1: the library's "other" page. No skills (ns*/ls* 0).
INSERT INTO Card VALUES (4, 'つちのこ', -1, 0, 0, 1, 1, 1, 1, 1, 0, 2, 80, 15, 240, 45, 10, 0, '', 0, 50, 10, 2, 1, '土の中の子ども。', 'A child in the soil.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (157, 'ネオはっぱ', -1, 0, 0, 1, 1, 3, 1, 1, 0, 2, 85, 16, 255, 48, 10, 0, '', 0, 60, 10, 2, 1, 'はっぱの新顔。', 'A new leaf.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (158, 'ネオみず', -1, 0, 0, 1, 1, 2, 1, 1, 0, 2, 95, 13, 285, 39, 10, 0, '', 0, 60, 10, 2, 1, '水の新顔。', 'A new puddle.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (159, 'ネオひのこ', -1, 0, 0, 1, 1, 1, 1, 1, 0, 2, 75, 19, 225, 57, 10, 0, '', 0, 60, 10, 2, 1, '火の新顔。', 'A new spark.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (160, 'ネオつち', -1, 0, 0, 1, 1, 1, 1, 1, 0, 2, 85, 16, 255, 48, 10, 0, '', 0, 60, 10, 2, 1, '土の新顔。', 'A new clod.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);

-- An evolution: 7001 (form 1 of 2) becomes 7002 (final form, rank 2: two limit breaks) using one 7003 and
-- one 7004 and 500 gold. 7005 is a costly rare card (deck cost 25, rare 3: asks before it is sold).
INSERT INTO Card VALUES (7001, 'ちびドラゴン', -1, 0, 0, 1, 2, 3, 2, 2, 0, 5, 150, 30, 450, 90, 10, 7002, '[7003,7004]', 500, 100, 20, 2, 1, '小さなドラゴン。', 'A little dragon.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (7002, 'ドラゴン', -1, 0, 0, 2, 2, 3, 2, 3, 0, 8, 300, 60, 900, 180, 10, 0, '', 0, 300, 30, 2, 1, '空をとぶドラゴン。', 'A flying dragon.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (7003, 'ドラゴンのたまご', -1, 0, 0, 1, 1, 3, 1, 1, 0, 1, 50, 5, 150, 15, 10, 0, '', 0, 10, 10, 2, 1, 'あたたかいたまご。', 'A warm egg.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (7004, 'ドラゴンのうろこ', -1, 0, 0, 1, 1, 3, 1, 1, 0, 1, 50, 5, 150, 15, 10, 0, '', 0, 10, 10, 2, 1, 'かたいうろこ。', 'A hard scale.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (7005, 'ゴーレム', -1, 0, 0, 1, 1, 2, 3, 3, 0, 25, 500, 40, 1500, 120, 10, 0, '', 0, 500, 30, 3, 1, 'おおきな岩の巨人。', 'A giant of rock.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);

-- The card shop (cardIdList: a card id, or the bundles 9001/9002; a nonzero chocolate or cookie price lists
-- the row under that currency; lv: the level the card(s) come at).
INSERT INTO CardShop VALUES (7001, 9001, 0, 30, 4);
INSERT INTO CardShop VALUES (7002, 9002, 5, 0, 4);
INSERT INTO CardShop VALUES (7003, 7003, 1, 3, 1);
INSERT INTO CardShop VALUES (7004, 7005, 10, 0, 5);

-- One card for each of the library's other pages: Extra (stageId -2), lottery (-4) and colour variants (-9).
INSERT INTO Card VALUES (7006, 'ひみつのゆる', -2, 0, 0, 1, 1, 1, 2, 2, 0, 4, 200, 30, 600, 90, 10, 0, '', 0, 100, 20, 2, 1, 'どこかにいるゆる。', 'Somewhere out there.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (7007, 'ふくびきのゆる', -4, 0, 0, 1, 1, 2, 2, 2, 0, 4, 200, 30, 600, 90, 10, 0, '', 0, 100, 20, 2, 1, '福引きで会えるゆる。', 'Won in a lottery.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (7008, 'いろちがいドラゴン', -9, 0, 0, 2, 2, 1, 2, 4, 0, 8, 300, 60, 900, 180, 10, 0, '', 0, 300, 30, 2, 1, '色のちがうドラゴン。', 'A dragon of another colour.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);

-- The library pages by province (areas with hasLibrary, provinces with a local gacha): a card of province 2
-- (stage 2201) and one of province 11 (stage 2301); they are also what those provinces' local gacha gives.
INSERT INTO Card VALUES (7009, 'かしのみ', 2201, 0, 0, 1, 1, 1, 1, 1, 0, 2, 90, 16, 270, 48, 10, 0, '', 0, 50, 10, 2, 1, 'かしの木の実。', 'An acorn.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (7010, 'あしぶえ', 2301, 0, 0, 1, 1, 2, 1, 1, 0, 2, 90, 16, 270, 48, 10, 0, '', 0, 50, 10, 2, 1, 'あしの笛。', 'A reed pipe.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
