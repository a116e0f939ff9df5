-- Study and quiz (J9-J19): a few words, grammar, center, TOEIC and pronunciation rows at each level the jobs
-- reach. Ids 6000-6999; type ids follow the names the factories give them (GetTypeName).

-- Words at levels 2 and 3: the level check shows three a round at WordLevelSetting+1.
INSERT INTO WordTest VALUES (6001, 2, 1, 'river', 'mountain', 'city', 'road', '', '', 1, 1, 0, 0, 0, '', 'rívər', '川', '山', '市', '道', '', '', '', 1);
INSERT INTO WordTest VALUES (6002, 2, 2, 'begin', 'finish', 'wait', 'stay', '', '', 1, 1, 0, 0, 0, '', 'bigín', '始める', '終える', '待つ', '滞在する', '', '', '', 1);
INSERT INTO WordTest VALUES (6003, 2, 3, 'bright', 'dark', 'heavy', 'empty', '', '', 1, 1, 0, 0, 0, '', 'bráit', '明るい', '暗い', '重い', '空の', '', '', '', 1);
INSERT INTO WordTest VALUES (6004, 3, 1, 'village', 'harbor', 'palace', 'bridge', '', '', 1, 1, 0, 0, 0, '', 'vílidʒ', '村', '港', '宮殿', '橋', '', '', '', 1);
INSERT INTO WordTest VALUES (6005, 3, 2, 'arrive', 'depart', 'return', 'follow', '', '', 1, 1, 0, 0, 0, '', 'əráiv', '到着する', '出発する', '戻る', '従う', '', '', '', 1);
INSERT INTO WordTest VALUES (6006, 3, 4, 'almost', 'rarely', 'instead', 'already', 'nearly', 'completely', 1, 1, 1, 1, 0, '', 'ɔ́ːlmoust', 'ほとんど', 'めったに～ない', '代わりに', 'すでに', 'ほぼ', '完全に', '', 1);

-- Grammar: two types; three segments at levels 1 and 2 (the check shows three a round), a test for each.
INSERT INTO GrammerType VALUES (1, '時制', '現在・過去・未来の表し方');
INSERT INTO GrammerType VALUES (2, '助動詞', '動詞に意味を添える語');
INSERT INTO GrammerSegment VALUES (6001, 1, 1, 'be動詞の現在形', '主語に合わせて am / is / are を使い分ける。');
INSERT INTO GrammerSegment VALUES (6002, 1, 1, '一般動詞の過去形', '過去のことは動詞の過去形で表す。');
INSERT INTO GrammerSegment VALUES (6003, 1, 2, 'can の文', 'can のあとは動詞の原形。');
INSERT INTO GrammerSegment VALUES (6004, 2, 1, '現在進行形', 'be動詞 + ing形で今していることを表す。');
INSERT INTO GrammerSegment VALUES (6005, 2, 2, 'must の文', 'must は「～しなければならない」。');
INSERT INTO GrammerSegment VALUES (6006, 2, 2, 'will の文', 'will のあとは動詞の原形で未来を表す。');
INSERT INTO GrammerTest VALUES (6001, 1, 6001, 2, 'I ( ) a student.', '主語が I のときは am。', 'am', 'is', 'are', 'be', '', 0, 'I am a student.', '私は生徒です。', 'am', 'is', 'are', 'be');
INSERT INTO GrammerTest VALUES (6002, 1, 6002, 2, 'She ( ) tennis yesterday.', 'yesterday があるので過去形。', 'played', 'plays', 'play', 'playing', '', 0, 'She played tennis yesterday.', '彼女は昨日テニスをした。', 'played', 'plays', 'play', 'playing');
INSERT INTO GrammerTest VALUES (6003, 1, 6003, 2, 'He can ( ) fast.', 'can のあとは原形。', 'swim', 'swims', 'swam', 'swimming', '', 0, 'He can swim fast.', '彼は速く泳げる。', 'swim', 'swims', 'swam', 'swimming');
INSERT INTO GrammerTest VALUES (6004, 2, 6004, 2, 'They are ( ) now.', 'be動詞 + ing形。', 'running', 'run', 'ran', 'runs', '', 0, 'They are running now.', '彼らは今走っている。', 'running', 'run', 'ran', 'runs');
INSERT INTO GrammerTest VALUES (6005, 2, 6005, 2, 'You ( ) stop here.', '「止まらなければならない」。', 'must', 'are', 'did', 'has', '', 0, 'You must stop here.', 'ここで止まらなければならない。', 'must', 'are', 'did', 'has');
INSERT INTO GrammerTest VALUES (6006, 2, 6006, 2, 'It will ( ) tomorrow.', 'will のあとは原形。', 'rain', 'rains', 'rained', 'raining', '', 0, 'It will rain tomorrow.', '明日は雨が降るだろう。', 'rain', 'rains', 'rained', 'raining');

-- Center: one question of each type (1 pronunciation, 2 accent, 3 grammar), at level 6 (a right answer's damage scale reads it).
INSERT INTO CenterTest VALUES (6001, 6, 1, 'Choose the word whose underlined part sounds different.', 'bread', 'meat', 'seat', 'heat', 'bread', 'ea の発音が異なるのは bread。', '下線部の発音が異なるものを選べ。', 'パン', '肉', '席', '熱');
INSERT INTO CenterTest VALUES (6002, 6, 2, 'Choose the word stressed on a different syllable.', 'hotel', 'happy', 'garden', 'window', 'hotel', 'hotel は第二音節に強勢。', '強勢の位置が異なるものを選べ。', 'ホテル', '幸せな', '庭', '窓');
INSERT INTO CenterTest VALUES (6003, 6, 3, 'If it ( ) tomorrow, we will stay home.', 'rains', 'rained', 'will rain', 'raining', 'rains', '条件の if 節では未来のことも現在形。', 'もし明日雨なら家にいる。', 'rains', 'rained', 'will rain', 'raining');

-- TOEIC words at levels 1 and 2; miss1-3 name other rows.
INSERT INTO ToeicWord VALUES (6001, 1, 'invoice', '請求書', 6002, 6003, 6004, 'ínvɔis', 1, 1);
INSERT INTO ToeicWord VALUES (6002, 1, 'receipt', '領収書', 6001, 6003, 6004, 'risíːt', 1, 1);
INSERT INTO ToeicWord VALUES (6003, 1, 'deadline', '締め切り', 6001, 6002, 6004, 'dédlàin', 1, 1);
INSERT INTO ToeicWord VALUES (6004, 1, 'postpone', '延期する', 6005, 6006, 6001, 'poustpóun', 2, 2);
INSERT INTO ToeicWord VALUES (6005, 1, 'negotiate', '交渉する', 6004, 6006, 6002, 'nigóuʃièit', 2, 2);
INSERT INTO ToeicWord VALUES (6006, 1, 'reimburse', '払い戻す', 6004, 6005, 6003, 'rìːimbə́ːrs', 2, 2);

-- Pronunciation: a vowel and a consonant segment, four words each; each test's id is its answer word's id
-- (QuestionIndex keeps the word id as testId and the factory reads the test by it).
INSERT INTO PronunciationSegment VALUES (6001, 0, 1, 'æ', 'アとエの間の音', '口を横に開いて「エ」の口で「ア」', 'cat の a の音。', 1, '');
INSERT INTO PronunciationSegment VALUES (6002, 0, 2, 'θ', '舌先を噛む音', '舌先を歯で軽く挟んで息を出す', 'think の th の音。', 1, '');
INSERT INTO PronunciationWordDefinition VALUES (6001, 6001, 'cat', 'kǽt', 'キャット', '猫');
INSERT INTO PronunciationWordDefinition VALUES (6002, 6001, 'hat', 'hǽt', 'ハット', '帽子');
INSERT INTO PronunciationWordDefinition VALUES (6003, 6001, 'map', 'mǽp', 'マップ', '地図');
INSERT INTO PronunciationWordDefinition VALUES (6004, 6001, 'bag', 'bǽg', 'バッグ', 'かばん');
INSERT INTO PronunciationWordDefinition VALUES (6005, 6002, 'think', 'θíŋk', 'シンク', '考える');
INSERT INTO PronunciationWordDefinition VALUES (6006, 6002, 'three', 'θríː', 'スリー', '3');
INSERT INTO PronunciationWordDefinition VALUES (6007, 6002, 'mouth', 'máuθ', 'マウス', '口');
INSERT INTO PronunciationWordDefinition VALUES (6008, 6002, 'bath', 'bǽθ', 'バス', '風呂');
INSERT INTO PronunciationTest VALUES (6001, 6001, 6002, 6005, 6006, 6007);
INSERT INTO PronunciationTest VALUES (6005, 6005, 6006, 6001, 6002, 6003);

-- A word at the top level (WordLevelSetting 7 + 1): the question window at the top ends there.
INSERT INTO WordTest VALUES (6007, 8, 1, 'paradigm', 'anecdote', 'premise', 'threshold', '', '', 1, 1, 0, 0, 0, '', 'pǽrədàim', '模範', '逸話', '前提', '境界', '', '', '', 1);
