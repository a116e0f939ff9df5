-- Tag play, TG event and tournament master rows.
-- Card 394: the ghost that fills a tag-battle deck once its cards are used up (ServerTagBattleManager, ScreenTagPlayBattleController).
INSERT INTO Card VALUES (394, 'おばけ', 0, 0, 0, 1, 1, 7, 1, 1, 0, 1, 1, 1, 1, 1, 1, 0, '', 0, 1, 1, 1, 1, 'ゆうれい。', 'A ghost.', '', '', '', '', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
-- One grammar question at level 1: the tag-battle master picks a grammar question one time in ten (MoTagServerController.ChooseQuestion).
INSERT INTO GrammerSegment VALUES (4001, 1, 1, 'be動詞', '主語に合わせて be動詞を選ぶ。');
INSERT INTO GrammerTest VALUES (4001, 1, 4001, 2, 'We ( ) friends.', '主語が we のときは are。', 'are', 'is', 'am', 'be', '', 0, 'We are friends.', '私たちは友達です。', 'are', 'is', 'am', 'be');
