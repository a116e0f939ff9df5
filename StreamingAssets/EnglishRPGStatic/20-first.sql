-- First run and opening (J4, J5). Ids 1000-1999.

-- The opening boss of stage 9999: three hit points, so the first right answer wins; it hits every ally every
-- turn (attackInterval 1, attackType 9) for 54-66 (str 120 / 2 * 0.9-1.1), so the starter deck (90-150 hp)
-- keeps an ally after two misses and falls at the third.
INSERT INTO Card VALUES (1000, 'はじまりの番人', 0, 0, 0, 1, 1, 7, 1, 1, 0, 1, 3, 120, 3, 120, 10, 0, '', 0, 10, 10, 1, 9, '町の入口の番人。', 'The keeper of the town gate.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);

-- Words at levels 2-8 (WordLevelSetting 1-7 + 1), forms 1 (je) and 2 (ej): the level chosen at the first
-- setting and the one below it must have words (the loading screen and the question window read them).
INSERT INTO WordTest VALUES (1001, 2, 1, 'school', 'train', 'garden', 'window', '', '', 1, 1, 0, 0, 0, '', 'skúːl', '学校', '電車', '庭', '窓', '', '', '', 1);
INSERT INTO WordTest VALUES (1002, 2, 2, 'open', 'close', 'buy', 'sell', '', '', 1, 1, 0, 0, 0, '', 'óupən', '開ける', '閉める', '買う', '売る', '', '', '', 1);
INSERT INTO WordTest VALUES (1003, 3, 1, 'island', 'forest', 'valley', 'desert', '', '', 1, 1, 0, 0, 0, '', 'áilənd', '島', '森', '谷', '砂漠', '', '', '', 1);
INSERT INTO WordTest VALUES (1004, 3, 2, 'borrow', 'lend', 'carry', 'throw', '', '', 1, 1, 0, 0, 0, '', 'bɑ́rou', '借りる', '貸す', '運ぶ', '投げる', '', '', '', 1);
INSERT INTO WordTest VALUES (1005, 4, 1, 'weather', 'season', 'climate', 'temperature', '', '', 1, 1, 0, 0, 0, '', 'wéðər', '天気', '季節', '気候', '温度', '', '', '', 1);
INSERT INTO WordTest VALUES (1006, 4, 3, 'careful', 'honest', 'quiet', 'strange', '', '', 1, 1, 0, 0, 0, '', 'kɛ́ərfəl', '注意深い', '正直な', '静かな', '奇妙な', '', '', '', 1);
INSERT INTO WordTest VALUES (1007, 5, 1, 'purpose', 'reason', 'result', 'method', '', '', 1, 1, 0, 0, 0, '', 'pə́ːrpəs', '目的', '理由', '結果', '方法', '', '', '', 1);
INSERT INTO WordTest VALUES (1008, 5, 2, 'improve', 'reduce', 'protect', 'explain', '', '', 1, 1, 0, 0, 0, '', 'imprúːv', '改善する', '減らす', '守る', '説明する', '', '', '', 1);
INSERT INTO WordTest VALUES (1009, 6, 1, 'evidence', 'opinion', 'theory', 'survey', '', '', 1, 1, 0, 0, 0, '', 'évədəns', '証拠', '意見', '理論', '調査', '', '', '', 1);
INSERT INTO WordTest VALUES (1010, 6, 3, 'ancient', 'modern', 'rapid', 'gentle', '', '', 1, 1, 0, 0, 0, '', 'éinʃənt', '古代の', '現代の', '急速な', '穏やかな', '', '', '', 1);
INSERT INTO WordTest VALUES (1011, 7, 2, 'acquire', 'abandon', 'assume', 'attach', '', '', 1, 1, 0, 0, 0, '', 'əkwáiər', '獲得する', '捨てる', '仮定する', '取り付ける', '', '', '', 1);
INSERT INTO WordTest VALUES (1012, 7, 1, 'consequence', 'emphasis', 'tendency', 'priority', '', '', 1, 1, 0, 0, 0, '', 'kɑ́nsəkwèns', '結果', '強調', '傾向', '優先', '', '', '', 1);
INSERT INTO WordTest VALUES (1013, 8, 3, 'inevitable', 'reluctant', 'obscure', 'tedious', '', '', 1, 1, 0, 0, 0, '', 'inévətəbl', '避けられない', '気が進まない', '不明瞭な', '退屈な', '', '', '', 1);
INSERT INTO WordTest VALUES (1014, 8, 2, 'deteriorate', 'accumulate', 'compensate', 'contemplate', '', '', 1, 1, 0, 0, 0, '', 'ditíəriərèit', '悪化する', '蓄積する', '補う', '熟考する', '', '', '', 1);
