-- User data (dynamicDB, EnglishRPGDynamic.bytes): the tables the code expects without creating them.
-- CardOnHand gets exceedLimit and locked from InitProsess (ALTER TABLE, once per version).
-- The other user tables (StageState, QuestionIndex, ...) are created by the code itself.

CREATE TABLE CardOnHand (id INTEGER PRIMARY KEY NOT NULL, cardId INTEGER, level INTEGER, ex INTEGER);
CREATE TABLE Present (id INTEGER PRIMARY KEY NOT NULL, presentType INTEGER, presentAmount INTEGER, reason TEXT, lv INTEGER);
CREATE TABLE AnswerRecord (testId INTEGER PRIMARY KEY NOT NULL, id INTEGER, state INTEGER, exploreCount INTEGER, selection INTEGER, time REAL);
