-- User data (dynamicDB, EnglishRPGDynamic.bytes): the tables the code expects without creating them.
-- CardOnHand has exceedLimit and locked as the current version makes them (InitProsess adds them to older saves).
-- The other user tables (StageState, QuestionIndex, ...) are created by the code itself.

CREATE TABLE CardOnHand (id INTEGER PRIMARY KEY NOT NULL, cardId INTEGER, level INTEGER, ex INTEGER, exceedLimit NUMERIC, locked NUMERIC);
CREATE TABLE Present (id INTEGER PRIMARY KEY NOT NULL, presentType INTEGER, presentAmount INTEGER, reason TEXT, lv INTEGER);
CREATE TABLE AnswerRecord (testId INTEGER, id INTEGER PRIMARY KEY NOT NULL, state INTEGER, exploreCount INTEGER, selection INTEGER, time REAL);
