-- The snack factory (J49-J53). PopUpSnackList's tweet part reads Tweet rows of type 'common'.
-- Ids 9900-9989 are invented.
INSERT INTO Tweet VALUES (9900, 'common', 'お菓子をあげるとゆるが育つよ♪');
INSERT INTO Tweet VALUES (9901, 'common', '魔法の粉があれば一番いいお菓子ができるよ！');
