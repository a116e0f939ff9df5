
-- Area 1 and province 1 (open from the start; uraCardId set so ProvinceDao.GetHasUra finds a row; its story 9100,
-- in 90-menu.sql, plays before its stages the first time).
INSERT INTO Area VALUES (1, 'Green Plains', 'みどり平原', 0, 0, 0, 0, 0, 1);
INSERT INTO Province VALUES (1, 1, 1, 1, 'Maple Town', 'かえで町', 9100, 0, 0, 0, 0, 153, 1, 0, 0, 0, 1);

-- Stage 9999 is the opening battle; stages 1-5 are province 1, turns 1-5, each needing the one before.
-- boss: [[cardId, level, hpMul, strMul]]; enemy: a list of groups of such entries.
INSERT INTO Stage VALUES (9999, 0, 0, 'Opening', 'はじまり', 1, 0, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[1000,1,1,1]]', '[[[1,1,1,1]]]', 100, 10, 0, 0, 10);
INSERT INTO Stage VALUES (1, 1, 1, 'Maple Road 1', 'かえで道 1', 1, 3, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[1,2,1,1]]', '[[[2,1,1,1]],[[3,1,1,1]]]', 100, 10, 0, 0, 10);
INSERT INTO Stage VALUES (2, 1, 2, 'Maple Road 2', 'かえで道 2', 1, 3, 0, 0, 0, 1, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[2,3,1,1]]', '[[[1,1,1,1]],[[3,1,1,1]]]', 120, 12, 0, 0, 10);
INSERT INTO Stage VALUES (3, 1, 3, 'Maple Road 3', 'かえで道 3', 1, 4, 0, 0, 0, 2, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[3,3,1,1]]', '[[[1,2,1,1],[2,2,1,1]],[[3,2,1,1]]]', 140, 14, 0, 0, 10);
INSERT INTO Stage VALUES (4, 1, 4, 'Maple Road 4', 'かえで道 4', 1, 4, 0, 0, 0, 3, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 2, '[[21,4,1,1]]', '[[[1,2,1,1],[3,2,1,1]],[[2,2,1,1]]]', 160, 16, 0, 0, 10);
INSERT INTO Stage VALUES (5, 1, 5, 'Maple Road 5', 'かえで道 5', 1, 5, 0, 0, 0, 4, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 3, '[[153,5,1,1]]', '[[[1,3,1,1],[2,3,1,1]],[[3,3,1,1],[21,2,1,1]]]', 200, 20, 0, 0, 10);

-- Cards: the starter deck (9999, 49, 112, 133, 146), the tutorial cards (21, 1, 2, 3, 153) that are also
-- the enemies above; 1, 2, 3 drop in stages 1-3 (stageId). No skills (ns*/ls* 0) but those of 9999: its normal
-- skill (attack up, tapped in the tutorial's sixth step) and its leader skill (fire allies' HP up 10%; what a
-- borrowed helper, a new player's leader, gives); one form each.
INSERT INTO Card VALUES (9999, 'ルーキー', 0, 0, 0, 1, 1, 1, 1, 1, 0, 3, 120, 25, 360, 75, 10, 0, '', 0, 0, 10, 2, 1, 'はじめの仲間。', 'The first friend.', 'はじめの一撃', '{1}ターンの間、味方全員の攻撃力を{0}%アップ', 'ルーキーの声', '火属性の味方全員のHPを{0}%アップ', 1, 0, 1, 0, 0, 10, 1, 0, 4, 4, 0, 50, 1, 3);
INSERT INTO Card VALUES (49, 'ぷるぷるゼリー', 0, 0, 0, 1, 1, 2, 1, 1, 0, 3, 100, 20, 300, 60, 10, 0, '', 0, 50, 10, 2, 1, 'やわらかいゼリー。', 'A soft jelly.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (112, 'てつのよろい', 0, 0, 0, 1, 1, 3, 1, 1, 0, 3, 150, 15, 450, 45, 10, 0, '', 0, 50, 10, 3, 1, 'かたいよろい。', 'A hard armor.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (133, 'ほねほね', 0, 0, 0, 1, 1, 1, 1, 1, 0, 3, 90, 25, 270, 75, 10, 0, '', 0, 50, 10, 2, 1, 'ほねだけの戦士。', 'A warrior of bones.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (146, 'ねむりびと', 0, 0, 0, 1, 1, 2, 1, 1, 0, 3, 110, 20, 330, 60, 10, 0, '', 0, 50, 10, 2, 1, 'いつもねむい。', 'Always sleepy.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (1, 'はっぱのこ', 1, 0, 100, 1, 1, 3, 1, 1, 0, 2, 80, 15, 240, 45, 10, 0, '', 0, 50, 10, 2, 1, 'はっぱの子ども。', 'A leaf child.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (2, 'みずたまり', 2, 0, 100, 1, 1, 2, 1, 1, 0, 2, 90, 12, 270, 36, 10, 0, '', 0, 50, 10, 2, 1, 'うごく水たまり。', 'A moving puddle.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (3, 'ひのこ', 3, 0, 100, 1, 1, 1, 1, 1, 0, 2, 70, 18, 210, 54, 10, 0, '', 0, 50, 10, 2, 1, '小さな火の玉。', 'A small fireball.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (21, 'いしのばん', 0, 0, 0, 1, 2, 3, 2, 2, 0, 4, 200, 20, 600, 60, 10, 22, '[1,2,3]', 1000, 100, 20, 3, 1, '道をふさぐ石。', 'A stone on the road.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
-- 22: the form card 21 evolves into in the tutorial's evolve step (stocks 1, 2, 3).
INSERT INTO Card VALUES (22, 'いわのばん', 0, 0, 0, 2, 2, 3, 2, 3, 0, 6, 400, 40, 1200, 120, 10, 0, '', 0, 200, 30, 3, 1, '道をまもる岩。', 'A rock that guards the road.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO Card VALUES (153, 'かえでのぬし', 0, 0, 0, 1, 1, 1, 3, 3, 0, 5, 300, 30, 900, 90, 10, 0, '', 0, 200, 30, 3, 1, '町の森のぬし。', 'Master of the town wood.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);

-- CardLevel.ex is the ex needed to reach that level (level 1 needs none); rows past lvMax cover exceeded cards.
INSERT INTO CardLevel VALUES (1, 0);
INSERT INTO CardLevel VALUES (2, 10);
INSERT INTO CardLevel VALUES (3, 20);
INSERT INTO CardLevel VALUES (4, 30);
INSERT INTO CardLevel VALUES (5, 40);
INSERT INTO CardLevel VALUES (6, 50);
INSERT INTO CardLevel VALUES (7, 60);
INSERT INTO CardLevel VALUES (8, 70);
INSERT INTO CardLevel VALUES (9, 80);
INSERT INTO CardLevel VALUES (10, 90);
INSERT INTO CardLevel VALUES (11, 100);
INSERT INTO CardLevel VALUES (12, 110);
INSERT INTO CardLevel VALUES (13, 120);
INSERT INTO CardLevel VALUES (14, 130);
INSERT INTO CardLevel VALUES (15, 140);
INSERT INTO CardLevel VALUES (16, 150);
INSERT INTO CardLevel VALUES (17, 160);
INSERT INTO CardLevel VALUES (18, 170);
INSERT INTO CardLevel VALUES (19, 180);
INSERT INTO CardLevel VALUES (20, 190);
INSERT INTO CardLevel VALUES (21, 200);
INSERT INTO CardLevel VALUES (22, 210);
INSERT INTO CardLevel VALUES (23, 220);
INSERT INTO CardLevel VALUES (24, 230);
INSERT INTO CardLevel VALUES (25, 240);

-- PlayerLevel: ap (stamina), ex (to the next level), dc (deck cost), fr (friends).
INSERT INTO PlayerLevel VALUES (1, 20, 30, 30, 5);
INSERT INTO PlayerLevel VALUES (2, 21, 50, 32, 5);
INSERT INTO PlayerLevel VALUES (3, 22, 80, 34, 6);

-- The opening stories (ScreenOpening2 plays 736 and 737).
INSERT INTO Story VALUES (1, 736, 'Narration', NULL, 'StoryBack1', 'ある日、町に小さな冒険者がやってきた。', 'One day, a small adventurer came to town.', '', '');
INSERT INTO Story VALUES (2, 736, 'Narration', NULL, 'StoryBack1', '英語の力で仲間と進もう。', 'Go on with friends by the power of English.', '', '');
INSERT INTO Story VALUES (3, 737, 'Narration', NULL, 'StoryBack1', '道の先で何かが待っている。', 'Something waits down the road.', '', '');
INSERT INTO Story VALUES (4, 737, 'Narration', NULL, 'StoryBack1', 'さあ、出発だ。', 'Now, let us go.', '', '');

-- Tweets for the stages (Stage.tweetId = Tweet.type).
INSERT INTO Tweet VALUES (1, 'normal', 'いい天気だね。');
INSERT INTO Tweet VALUES (2, 'normal', '英語って楽しい！');
INSERT INTO Tweet VALUES (3, 'normal', 'がんばろう。');

-- Tutorial steps per category (TutorialLogicThird 3, Gacha 4, DeckEdit 5, Asakusa 6, Other 7, Opening 8).
-- animationId '0' plays the default clip.
INSERT INTO Tutorial VALUES (301, 3, 1, '0', 0, 'バトルに勝ったね！');
INSERT INTO Tutorial VALUES (302, 3, 2, '0', 0, '経験値をもらったよ。');
INSERT INTO Tutorial VALUES (303, 3, 3, '0', 0, 'レベルが上がったよ。');
INSERT INTO Tutorial VALUES (304, 3, 4, '0', 0, '問題の結果を見てみよう。');
INSERT INTO Tutorial VALUES (305, 3, 5, '0', 0, '問題をタップしてね。');
INSERT INTO Tutorial VALUES (306, 3, 6, '0', 0, 'ここに答えと意味が出るよ。');
INSERT INTO Tutorial VALUES (307, 3, 7, '0', 0, '発音も聞けるよ。');
INSERT INTO Tutorial VALUES (308, 3, 8, '0', 0, 'わからない単語は覚えよう。');
INSERT INTO Tutorial VALUES (309, 3, 9, '0', 0, '戻るを押してね。');
INSERT INTO Tutorial VALUES (310, 3, 10, '0', 0, '復習リストだよ。');
INSERT INTO Tutorial VALUES (311, 3, 11, '0', 0, '復習するとボーナスがあるよ。');
INSERT INTO Tutorial VALUES (312, 3, 12, '0', 0, 'ボーナスを受け取ろう。');
INSERT INTO Tutorial VALUES (313, 3, 13, '0', 0, 'これで終わりだよ。');
INSERT INTO Tutorial VALUES (401, 4, 1, '0', 0, 'ガチャを引いてみよう。');
INSERT INTO Tutorial VALUES (402, 4, 2, '0', 0, 'ここをタップしてね。');
INSERT INTO Tutorial VALUES (403, 4, 3, '0', 0, '新しい仲間だよ。');
INSERT INTO Tutorial VALUES (404, 4, 4, '0', 0, 'よかったね。');
INSERT INTO Tutorial VALUES (405, 4, 5, '0', 0, 'つぎへ進もう。');
INSERT INTO Tutorial VALUES (501, 5, 1, '0', 0, 'チームを編成しよう。');
INSERT INTO Tutorial VALUES (502, 5, 2, '0', 0, 'ここをタップしてね。');
INSERT INTO Tutorial VALUES (503, 5, 3, '0', 0, 'リーダーを選んでね。');
INSERT INTO Tutorial VALUES (504, 5, 4, '0', 0, 'OKを押してね。');
INSERT INTO Tutorial VALUES (505, 5, 5, '0', 0, 'チームができたよ。');
INSERT INTO Tutorial VALUES (601, 6, 1, '0', 0, '新しい場所へ行こう。');
INSERT INTO Tutorial VALUES (602, 6, 2, '0', 0, 'ここをタップしてね。');
INSERT INTO Tutorial VALUES (603, 6, 3, '0', 0, 'ステージを選んでね。');
INSERT INTO Tutorial VALUES (604, 6, 4, '0', 0, 'スタートを押してね。');
INSERT INTO Tutorial VALUES (605, 6, 5, '0', 0, 'がんばってね。');
INSERT INTO Tutorial VALUES (701, 7, 1, '0', 0, 'ガチャを引いてみよう。');
INSERT INTO Tutorial VALUES (702, 7, 2, '0', 0, 'ここをタップしてね。');
INSERT INTO Tutorial VALUES (703, 7, 3, '0', 0, '新しい仲間だよ。');
INSERT INTO Tutorial VALUES (704, 7, 4, '0', 0, 'よかったね。');
INSERT INTO Tutorial VALUES (705, 7, 5, '0', 0, 'つぎへ進もう。');
INSERT INTO Tutorial VALUES (801, 8, 1, '0', 0, '敵があらわれた！');
INSERT INTO Tutorial VALUES (802, 8, 2, '0', 0, '正しい答えを選ぶと攻撃できるよ。');
INSERT INTO Tutorial VALUES (803, 8, 3, '0', 0, 'さあ、答えてみよう。');

-- Words at level 1 (WordLevelSetting 0 + 1), forms 1 (je) and 2 (ej); typeId 1 noun, 2 verb, 3 adjective, 4 adverb.
INSERT INTO WordTest VALUES (1, 1, 1, 'apple', 'dog', 'book', 'chair', '', '', 1, 1, 0, 0, 0, '', 'ǽpl', 'りんご', '犬', '本', 'いす', '', '', '', 1);
INSERT INTO WordTest VALUES (2, 1, 1, 'water', 'bread', 'river', 'milk', '', '', 1, 1, 0, 0, 0, '', 'wɔ́ːtər', '水', 'パン', '川', '牛乳', '', '', '', 1);
INSERT INTO WordTest VALUES (3, 1, 2, 'run', 'eat', 'sleep', 'read', '', '', 1, 1, 0, 0, 0, '', 'rʌ́n', '走る', '食べる', '眠る', '読む', '', '', '', 1);
INSERT INTO WordTest VALUES (4, 1, 2, 'swim', 'sing', 'walk', 'write', '', '', 1, 1, 0, 0, 0, '', 'swím', '泳ぐ', '歌う', '歩く', '書く', '', '', '', 1);
INSERT INTO WordTest VALUES (5, 1, 3, 'big', 'small', 'happy', 'cold', '', '', 1, 1, 0, 0, 0, '', 'bíg', '大きい', '小さい', '幸せな', '寒い', '', '', '', 1);
INSERT INTO WordTest VALUES (6, 1, 3, 'fast', 'slow', 'tall', 'hot', '', '', 1, 1, 0, 0, 0, '', 'fǽst', '速い', '遅い', '背の高い', '暑い', '', '', '', 1);
INSERT INTO WordTest VALUES (7, 1, 4, 'often', 'never', 'soon', 'always', '', '', 1, 1, 0, 0, 0, '', 'ɔ́ːfn', 'しばしば', '決して～ない', 'すぐに', 'いつも', '', '', '', 1);
INSERT INTO WordTest VALUES (8, 1, 4, 'here', 'there', 'today', 'again', '', '', 1, 1, 0, 0, 0, '', 'híər', 'ここに', 'そこに', '今日', '再び', '', '', '', 1);
