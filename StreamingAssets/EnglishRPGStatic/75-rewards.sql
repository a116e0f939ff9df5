-- Achievements, presents, login bonus and the daily report card (jobs J54-J57).
-- AchievementType ids are the counter ids of AchievementStateDao (2 correct answers, 4 sell, 5 strengthen,
-- 8 cookie gacha, 23 word questions); placeId picks where ConfirmAchievementDetail jumps (3 review, 4 sell,
-- 5 strengthen, 8 gacha, 0 none).
INSERT INTO AchievementType VALUES (2, 0, 3, '問題に{0}問正解しよう', 'クエストで{0}問正解すると達成！');
INSERT INTO AchievementType VALUES (4, 0, 4, 'カードを{0}枚売ろう', 'いらないカードを{0}枚売ると達成！');
INSERT INTO AchievementType VALUES (5, 0, 5, 'カードを{0}回鍛えよう', 'カードを{0}回鍛えると達成！');
INSERT INTO AchievementType VALUES (8, 0, 8, 'クッキーガチャを{0}回引こう', 'クッキーガチャを{0}回引くと達成！');
INSERT INTO AchievementType VALUES (23, 0, 0, '単語問題に{0}問正解しよう', '単語問題に通算{0}問正解すると達成！');
-- AchievementList: kindId 1 daily, 2 weekly, 3 monthly, 4 once; presentType 1 chocolate, 2 cookie, 3 gold,
-- 5 lottery ticket. 11002 opens once 11001 is claimed (needId).
INSERT INTO AchievementList VALUES (11001, 1, 8, 1, '', 0, 1, 1);
INSERT INTO AchievementList VALUES (11002, 1, 8, 3, '', 11001, 2, 3);
INSERT INTO AchievementList VALUES (11003, 1, 2, 10, '', 0, 3, 300);
INSERT INTO AchievementList VALUES (11004, 2, 5, 3, '', 0, 5, 1);
INSERT INTO AchievementList VALUES (11005, 3, 4, 5, '', 0, 1, 5);
INSERT INTO AchievementList VALUES (11006, 4, 23, 3, '', 0, 2, 10);
-- The report card's comment on yesterday's answer count (min..max).
INSERT INTO PiyoComment VALUES (0, 9, 1, 'きのうはお休みだったっぴよ。きょうはがんばるっぴよ！');
INSERT INTO PiyoComment VALUES (10, 49, 2, 'きのうもよくがんばったっぴよ！');
INSERT INTO PiyoComment VALUES (50, 99999, 3, 'すごいっぴよ！英語マスターっぴよ！');
