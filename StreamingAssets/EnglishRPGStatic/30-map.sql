-- The map (jobs J20-J29): areas and provinces the map parts show (ids = EnumArea / EnumProvince).
-- Area 2 opens when area 1 is cleared; area 10 (the islands) shows once stage 5 is cleared.
INSERT INTO Area VALUES (2, 'River Lands', 'かわの国', 0, 0, 1, 0, 0, 1);
INSERT INTO Area VALUES (10, 'Far Islands', 'はなれ島', 0, 0, 0, 0, 0, 0);
-- Provinces 2 and 11 have a local gacha (ProvinceDao.GetReachedStage needs one such row); 2 opens when 1 is cleared.
INSERT INTO Province VALUES (2, 1, 2, 0, 'Oak Hill', 'かしの丘', 0, 0, 1, 3, 500, 0, 1, 0, 0, 0, 2);
INSERT INTO Province VALUES (11, 2, 1, 0, 'Reed Bank', 'あしの岸', 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 1);
INSERT INTO Province VALUES (10, 10, 1, 0, 'Father Isle', 'ちち島', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1);
-- Area 11 holds the phonetic provinces; province 30 holds the weekly stages (turn 0: no area chain).
INSERT INTO Area VALUES (11, 'Sound Isles', '音の島', 0, 0, 0, 0, 0, 0);
INSERT INTO Province VALUES (30, 10, 0, 0, 'Weekday Gates', '曜日の門', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Province VALUES (48, 11, 1, 0, 'Sound Isle 1', '音の島1', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1);
INSERT INTO Province VALUES (49, 11, 2, 0, 'Sound Isle 2', '音の島2', 0, 0, 48, 0, 0, 0, 0, 0, 0, 0, 2);
INSERT INTO Province VALUES (51, 11, 3, 0, 'Sound Isle 3', '音の島3', 0, 0, 49, 0, 0, 0, 0, 0, 0, 0, 3);
INSERT INTO Province VALUES (52, 11, 4, 0, 'Sound Isle 4', '音の島4', 0, 0, 51, 0, 0, 0, 0, 0, 0, 0, 4);
INSERT INTO Province VALUES (55, 11, 5, 0, 'Sound Isle 5', '音の島5', 0, 0, 52, 0, 0, 0, 0, 0, 0, 0, 5);
-- Stages of the map's other provinces (ids invented): 2 (Oak Hill; first-clear presents 2 chocolate, 3 cookies, the
-- province 500 gold; 2202's boss drops at a fixed 12%), 11 (Reed Bank; 2301, the map's last stage, ends with the
-- last story 1088 and the credits), 10 (the review isle).
INSERT INTO Stage VALUES (2201, 2, 1, 'Oak Path', 'かしの道', 1, 5, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[2,5,1,1]]', '[[[1,4,1,1]]]', 150, 15, 1, 2, 10);
INSERT INTO Stage VALUES (2202, 2, 2, 'Oak Top', 'かしの頂', 1, 5, 0, 0, 0, 2201, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[21,6,1,1,12]]', '[[[3,4,1,1]]]', 160, 16, 2, 3, 10);
INSERT INTO Stage VALUES (2301, 11, 1, 'Reed Path', 'あしの道', 1, 5, 0, 0, 1088, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[3,5,1,1]]', '[[[2,4,1,1]]]', 150, 15, 0, 0, 10);
INSERT INTO Stage VALUES (2101, 10, 1, 'Review Cove', 'ふくしゅう入り江', 1, 3, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[1,3,1,1]]', '[[[2,2,1,1]]]', 100, 10, 0, 0, 10);
-- Monthly stages (PopUpStageMonthly: index = month - 1); ap, gold, exp and enemyAmount are set by the pop-up.
INSERT INTO Stage VALUES (150, 0, 0, 'January Fair', '1月のまつり', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (57, 0, 0, 'February Fair', '2月のまつり', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (63, 0, 0, 'March Fair', '3月のまつり', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (82, 0, 0, 'April Fair', '4月のまつり', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (88, 0, 0, 'May Fair', '5月のまつり', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (94, 0, 0, 'June Fair', '6月のまつり', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (100, 0, 0, 'July Fair', '7月のまつり', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (106, 0, 0, 'August Fair', '8月のまつり', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (112, 0, 0, 'September Fair', '9月のまつり', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (128, 0, 0, 'October Fair', '10月のまつり', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (134, 0, 0, 'November Fair', '11月のまつり', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (148, 0, 0, 'December Fair', '12月のまつり', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
-- Weekly stages 141-147 (province 30 = EnumProvince.Weekly, index = DayOfWeek) and the weekly ura stage 149 (its dragon
-- attacks every turn).
INSERT INTO Stage VALUES (141, 30, 1, 'Sunday Gate', '日曜の門', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[1,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (142, 30, 2, 'Monday Gate', '月曜の門', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[2,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (143, 30, 3, 'Tuesday Gate', '火曜の門', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (144, 30, 4, 'Wednesday Gate', '水曜の門', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[1,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (145, 30, 5, 'Thursday Gate', '木曜の門', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[2,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (146, 30, 6, 'Friday Gate', '金曜の門', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (147, 30, 7, 'Saturday Gate', '土曜の門', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[21,5,1,1]]', '[[[1,3,1,1]],[[2,3,1,1]]]', 500, 30, 0, 0, 10);
INSERT INTO Stage VALUES (149, 0, 0, 'Week Back Gate', '裏曜日の門', 1, 10, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[2002,10,1,1]]', '[[[2002,5,1,1]]]', 1000, 100, 0, 0, 10);
-- Category event stages (PopUpCategoryStage): 135 RK, 171 center only, 172 English only, 203 TOEIC words, 204 the first story.
INSERT INTO Stage VALUES (135, 0, 0, 'Sound Trial', '発音の試練', 1, 5, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[2,5,1,1]]', '[[[1,3,1,1]]]', 200, 20, 0, 0, 10);
INSERT INTO Stage VALUES (171, 0, 0, 'Exam Trial', '試験の試練', 1, 5, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[3,5,1,1]]', '[[[2,3,1,1]]]', 200, 20, 0, 0, 10);
INSERT INTO Stage VALUES (172, 0, 0, 'Word Trial', '単語の試練', 1, 5, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[1,5,1,1]]', '[[[3,3,1,1]]]', 200, 20, 0, 0, 10);
INSERT INTO Stage VALUES (203, 0, 0, 'Business Trial', 'ビジネスの試練', 1, 5, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[21,5,1,1]]', '[[[1,3,1,1]]]', 200, 20, 0, 0, 10);
INSERT INTO Stage VALUES (204, 0, 0, 'First Story', 'はじまりの物語', 1, 5, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[2,3,1,1]]', '[[[3,2,1,1]]]', 100, 10, 0, 0, 10);
-- Fixed ura stages (PopUpStageController.TryUra; open once stage 304 / 30058 is cleared).
INSERT INTO Stage VALUES (30008, 0, 0, 'Back Stage 30008', '裏ステージ8', 1, 15, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[153,10,2,2]]', '[[[21,8,1,1]],[[1,8,1,1],[2,8,1,1]]]', 1000, 100, 0, 0, 10);
INSERT INTO Stage VALUES (30009, 0, 0, 'Back Stage 30009', '裏ステージ9', 1, 15, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[153,10,2,2]]', '[[[21,8,1,1]],[[1,8,1,1],[2,8,1,1]]]', 1000, 100, 0, 0, 10);
INSERT INTO Stage VALUES (30010, 0, 0, 'Back Stage 30010', '裏ステージ10', 1, 15, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[153,10,2,2]]', '[[[21,8,1,1]],[[1,8,1,1],[2,8,1,1]]]', 1000, 100, 0, 0, 10);
INSERT INTO Stage VALUES (30058, 0, 0, 'Back Stage 30058', '裏ステージ58', 1, 15, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[153,10,2,2]]', '[[[21,8,1,1]],[[1,8,1,1],[2,8,1,1]]]', 1000, 100, 0, 0, 10);
INSERT INTO Stage VALUES (30060, 0, 0, 'Back Stage 30060', '裏ステージ60', 1, 15, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[153,10,2,2]]', '[[[21,8,1,1]],[[1,8,1,1],[2,8,1,1]]]', 1000, 100, 0, 0, 10);
-- Phonetic stages: provinces 48, 49, 51, 52, 55, two each; the second opens a day after the first clear (PHONETICSTAMP).
INSERT INTO Stage VALUES (2481, 48, 1, 'Sound Road 48-1', '音の道48-1', 1, 3, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[1,3,1,1]]', '[[[2,2,1,1]]]', 100, 10, 0, 0, 10);
INSERT INTO Stage VALUES (2482, 48, 2, 'Sound Road 48-2', '音の道48-2', 1, 3, 0, 0, 0, 2481, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[2,3,1,1]]', '[[[3,2,1,1]]]', 120, 12, 0, 0, 10);
INSERT INTO Stage VALUES (2491, 49, 1, 'Sound Road 49-1', '音の道49-1', 1, 3, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[1,3,1,1]]', '[[[2,2,1,1]]]', 100, 10, 0, 0, 10);
INSERT INTO Stage VALUES (247, 49, 2, 'Sound Road 49-2', '音の道49-2', 1, 3, 0, 0, 0, 2491, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[2,3,1,1]]', '[[[3,2,1,1]]]', 120, 12, 0, 0, 10);
INSERT INTO Stage VALUES (2511, 51, 1, 'Sound Road 51-1', '音の道51-1', 1, 3, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[1,3,1,1]]', '[[[2,2,1,1]]]', 100, 10, 0, 0, 10);
INSERT INTO Stage VALUES (257, 51, 2, 'Sound Road 51-2', '音の道51-2', 1, 3, 0, 0, 0, 2511, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[2,3,1,1]]', '[[[3,2,1,1]]]', 120, 12, 0, 0, 10);
INSERT INTO Stage VALUES (2521, 52, 1, 'Sound Road 52-1', '音の道52-1', 1, 3, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[1,3,1,1]]', '[[[2,2,1,1]]]', 100, 10, 0, 0, 10);
INSERT INTO Stage VALUES (262, 52, 2, 'Sound Road 52-2', '音の道52-2', 1, 3, 0, 0, 0, 2521, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[2,3,1,1]]', '[[[3,2,1,1]]]', 120, 12, 0, 0, 10);
INSERT INTO Stage VALUES (2551, 55, 1, 'Sound Road 55-1', '音の道55-1', 1, 3, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[1,3,1,1]]', '[[[2,2,1,1]]]', 100, 10, 0, 0, 10);
INSERT INTO Stage VALUES (277, 55, 2, 'Sound Road 55-2', '音の道55-2', 1, 3, 0, 0, 0, 2551, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[2,3,1,1]]', '[[[3,2,1,1]]]', 120, 12, 0, 0, 10);
-- Unlock notices (Phase; the ids sit on the map's buttons): ShowPhaseByStage on ButtonVillage, HideByStageMonthly/Weekly
-- on the islands' ButtonMonthly/ButtonWeekly (each its own island stage: 2101 Review Cove, 2481 Sound Road 48-1),
-- HideByProvince on Kanto's ButtonIntro.
INSERT INTO Phase VALUES (2001, 'ふれあい村がひらいた！', '村でみんなとおしゃべりしよう。', 1);
INSERT INTO Phase VALUES (2003, '月替わりステージがひらいた！', '毎月ちがうステージに挑戦できるよ。', 2101);
INSERT INTO Phase VALUES (2004, '曜日ステージがひらいた！', '曜日ごとのステージに挑戦できるよ。', 2481);
INSERT INTO Phase VALUES (2005, 'かえで町の物語が読めるよ！', 'エリアの物語をもう一度読めるよ。', 5);
-- Tips (CanvasTips after a clear of a stage with id >= 7 that is not its province's last), lowest turn first.
INSERT INTO Tips VALUES (2001, 1, '問題のジャンル', 'ジャンルの色は味方の属性だよ。同じ色の味方が攻撃するよ。');
INSERT INTO Tips VALUES (2002, 2, 'ごはんをあげよう', '敵をタップするとごはんをあげられるよ。仲間になりやすくなるよ。');
-- Words with synonym and antonym forms (QuestionIndex forms 3 and 4 at level 5): the English-only event stage 172
-- asks only English-English forms from level 5 up (StudyWordFactory.CreateQuestionIndexList).
INSERT INTO WordTest VALUES (2001, 3, 3, 'happy', 'angry', 'tired', 'hungry', 'glad', 'sad', 1, 0, 1, 1, 0, '', 'hǽpi', '幸せな', '怒った', '疲れた', '空腹の', 'うれしい', '悲しい', '', 1);
INSERT INTO WordTest VALUES (2002, 3, 3, 'large', 'quiet', 'early', 'empty', 'big', 'small', 1, 0, 1, 1, 0, '', 'lɑ́ːrdʒ', '巨大な', '静かな', '早い', '空の', '大きい', '小さい', '', 1);
-- A card with a normal skill (heals every ally by 30% after 2 right answers): the battle's ConfirmUseSkill path.
INSERT INTO Card VALUES (2001, 'いやしの花', 0, 0, 0, 1, 1, 2, 2, 2, 0, 3, 100, 20, 300, 60, 10, 0, '', 0, 50, 10, 2, 1, '傷をいやす花。', 'A healing flower.', 'いやしの風', '味方全員のHPを{0}%回復', '', '', 0, 0, 0, 0, 0, 0, 5, 0, 4, 0, 0, 30, 1, 2);
-- A card whose timed normal skill (id 9) raises every enemy's attack count by 1 after 2 right answers: the
-- enemies' EffectCountDown.
INSERT INTO Card VALUES (2003, 'しびれ草', 0, 0, 0, 1, 1, 3, 2, 2, 0, 3, 100, 20, 300, 60, 10, 0, '', 0, 50, 10, 2, 1, 'しびれる粉をまく草。', 'A numbing weed.', 'しびれの粉', '敵全員の攻撃カウントを{0}増加させる。', '', '', 0, 0, 0, 0, 0, 0, 9, 0, 0, 4, 0, 1, 1, 2);
-- The weekly ura stage's dragon: strong and quick (attackInterval 1).
INSERT INTO Card VALUES (2002, 'あばれ竜', 0, 0, 0, 1, 1, 1, 5, 4, 0, 8, 300, 200, 900, 600, 10, 0, '', 0, 500, 50, 1, 1, '曜日の門の番人。', 'The guard of the weekday gates.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
