-- Menu, stories and village (jobs J77-J91): a short story for the province intro and story settings, the last
-- story (1088, named by StoryController) that plays the ending credits, and the credits' rows (Endroll).
INSERT INTO Story VALUES (9100, 9100, 'Narration', NULL, 'StoryBack1', 'ゆる村に朝が来た。', 'Morning came to the village.', '', '');
INSERT INTO Story VALUES (9101, 9100, 'Hideo', NULL, 'StoryBack1', 'おはよう、エイコ！', 'Good morning, Eiko!', '', '');
INSERT INTO Story VALUES (9102, 9100, 'Narration', NULL, 'StoryBack1', '二人は旅に出た。', '', '', '');
INSERT INTO Story VALUES (9110, 1088, 'Narration', NULL, 'StoryBack1', 'こうして旅は終わった。', 'And so the journey ended.', '', '');
INSERT INTO Story VALUES (9111, 1088, 'Eiko', NULL, 'StoryBack1', 'ありがとう！', 'Thank you!', '', '');
INSERT INTO Endroll VALUES ('21', 'Maple Town', '', 'StoryBack1', 'ExploreBack1', 1);
INSERT INTO Endroll VALUES ('22', 'Oak Hill', 'また会おうね！', 'StoryBack1', 'ExploreBack1', 2);
INSERT INTO Endroll VALUES ('23', 'Thank you for playing', '', 'StoryBack1', 'ExploreBack1', 3);
