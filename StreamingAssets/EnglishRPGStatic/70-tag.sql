-- Tag play, TG event and tournament master rows.
-- Card 394: the ghost that fills a tag-battle deck once its cards are used up (ServerTagBattleManager, ScreenTagPlayBattleController).
INSERT INTO Card VALUES (394, 'おばけ', 0, 0, 0, 1, 1, 7, 1, 1, 0, 1, 1, 1, 1, 1, 1, 0, '', 0, 1, 1, 1, 1, 'ゆうれい。', 'A ghost.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
-- One grammar question at level 1: the tag-battle master picks a grammar question one time in ten (MoTagServerController.ChooseQuestion).
INSERT INTO GrammerSegment VALUES (4001, 1, 1, 'be動詞', '主語に合わせて be動詞を選ぶ。');
INSERT INTO GrammerTest VALUES (4001, 1, 4001, 2, 'We ( ) friends.', '主語が we のときは are。', 'are', 'is', 'am', 'be', '', 0, 'We are friends.', '私たちは友達です。', 'are', 'is', 'am', 'be');
-- The daily tournament (ChallengeUtil.StartTournament): stage 20000 is its template; a course is a province with
-- tournament = 1 whose first five stages give the enemies and the boss. Province 1 is one course; province 4001
-- (in area 4001, which no map shows) is the other one a course change can pick.
INSERT INTO Stage VALUES (20000, 0, 1, 'Tournament', 'ゆる山', 1, 0, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 4, '[[1,1,1,1]]', '[[[1,1,1,1]]]', 100, 50, 0, 0, 10);
INSERT INTO Area VALUES (4001, 'Hill Course', 'おか山コース', 0, 0, 0, 0, 0, 0);
INSERT INTO Province VALUES (4001, 4001, 1, 1, 'Hill Course', 'おか山', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1);
INSERT INTO Stage VALUES (4001, 4001, 1, 'Hill 1', 'おか山 1', 1, 3, 0, 0, 0, 0, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[2,1,1,1]]', '[[[1,1,1,1]]]', 100, 10, 0, 0, 10);
INSERT INTO Stage VALUES (4002, 4001, 2, 'Hill 2', 'おか山 2', 1, 3, 0, 0, 0, 4001, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[3,1,1,1]]', '[[[1,1,1,1]]]', 100, 10, 0, 0, 10);
INSERT INTO Stage VALUES (4003, 4001, 3, 'Hill 3', 'おか山 3', 1, 3, 0, 0, 0, 4002, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[1,1,1,1]]', '[[[2,1,1,1]]]', 100, 10, 0, 0, 10);
INSERT INTO Stage VALUES (4004, 4001, 4, 'Hill 4', 'おか山 4', 1, 3, 0, 0, 0, 4003, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[2,1,1,1]]', '[[[3,1,1,1]]]', 100, 10, 0, 0, 10);
INSERT INTO Stage VALUES (4005, 4001, 5, 'Hill 5', 'おか山 5', 1, 3, 0, 0, 0, 4004, 'ExploreBack1', 'ExploreFar1', 'ExploreMiddle1', 'normal', 1, '[[3,1,1,1]]', '[[[1,1,1,1]]]', 100, 10, 0, 0, 10);
