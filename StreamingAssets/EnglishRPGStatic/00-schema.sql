-- Master data (staticDB, EnglishRPGStatic.bytes). Table = model class name, column = auto-property name.
-- The rows are invented: the fewest that let a first launch and the first stages run.

CREATE TABLE Area (id INTEGER PRIMARY KEY NOT NULL, name TEXT, nameJp TEXT, beforeStory INTEGER, afterStory INTEGER, needId INTEGER, presentType INTEGER, presentAmount INTEGER, hasLibrary INTEGER);
CREATE TABLE Province (id INTEGER PRIMARY KEY NOT NULL, area INTEGER, turn INTEGER, tournament INTEGER, name TEXT, nameJp TEXT, beforeStory INTEGER, afterStory INTEGER, needId INTEGER, presentType INTEGER, presentAmount INTEGER, uraCardId INTEGER, hasLocalGacha INTEGER, beforeUraStory INTEGER, beforeUraBoss INTEGER, afterUraBoss INTEGER, provinceTurn INTEGER);
CREATE TABLE Stage (id INTEGER PRIMARY KEY NOT NULL, province INTEGER, turn INTEGER, name TEXT, nameJp TEXT, ver INTEGER, ap INTEGER, beforeStory INTEGER, beforeboss INTEGER, afterboss INTEGER, needId INTEGER, back TEXT, far TEXT, middle TEXT, tweetId TEXT, enemyAmount INTEGER, boss TEXT, enemy TEXT, gold INTEGER, exp INTEGER, presentType INTEGER, presentAmount INTEGER, targetTurn INTEGER);
CREATE TABLE Card (id INTEGER PRIMARY KEY NOT NULL, name TEXT, stageId INTEGER, storyId INTEGER, incidence INTEGER, nowForm INTEGER, maxForm INTEGER, attribute INTEGER, rank INTEGER, rare INTEGER, superCookie INTEGER, cost INTEGER, hpBase INTEGER, strBase INTEGER, hpMax INTEGER, strMax INTEGER, lvMax INTEGER, evolutionId INTEGER, evolutionStocks TEXT, evolutionCost INTEGER, salePrice INTEGER, enhanceValue INTEGER, attackInterval INTEGER, attackType INTEGER, comment TEXT, commentEnglish TEXT, nsName TEXT, nsDetail TEXT, lsName TEXT, lsDetail TEXT, lsId INTEGER, lsDetailId INTEGER, lsAllyRange INTEGER, lsEnemyRange INTEGER, lsAmountType INTEGER, lsAmount INTEGER, nsId INTEGER, nsDetailId INTEGER, nsAllyRange INTEGER, nsEnemyRange INTEGER, nsAmountType INTEGER, nsAmount INTEGER, time INTEGER, needCount INTEGER);
CREATE TABLE CardLevel (level INTEGER PRIMARY KEY NOT NULL, ex INTEGER);
CREATE TABLE PlayerLevel (level INTEGER PRIMARY KEY NOT NULL, ap INTEGER, ex INTEGER, dc INTEGER, fr INTEGER);
CREATE TABLE CardShop (id INTEGER PRIMARY KEY NOT NULL, cardIdList INTEGER, chocolate INTEGER, cookie INTEGER, lv INTEGER);
CREATE TABLE Story (no INTEGER PRIMARY KEY NOT NULL, storyId INTEGER, face TEXT, shape TEXT, background TEXT, tweet TEXT, tweetEn TEXT, enSound TEXT, iosSound TEXT);
CREATE TABLE Tweet (id INTEGER PRIMARY KEY NOT NULL, type TEXT, text TEXT);
CREATE TABLE Tutorial (id INTEGER PRIMARY KEY NOT NULL, categoryId INTEGER, no INTEGER, animationId TEXT, position INTEGER, text TEXT);
CREATE TABLE Tips (id INTEGER PRIMARY KEY NOT NULL, turn INTEGER, title TEXT, detail TEXT);
CREATE TABLE Phase (id INTEGER PRIMARY KEY NOT NULL, title TEXT, note TEXT, stageId INTEGER);
CREATE TABLE AchievementList (id INTEGER PRIMARY KEY NOT NULL, kindId INTEGER, typeId INTEGER, amount INTEGER, stageId TEXT, needId INTEGER, presentType INTEGER, presentAmount INTEGER);
CREATE TABLE AchievementType (id INTEGER PRIMARY KEY NOT NULL, phaseId INTEGER, placeId INTEGER, title TEXT, detail TEXT);
CREATE TABLE WordTest (segmentId INTEGER PRIMARY KEY NOT NULL, levelId INTEGER, typeId INTEGER, answer TEXT, miss1 TEXT, miss2 TEXT, miss3 TEXT, synonym TEXT, antonym TEXT, je INTEGER, ej INTEGER, sy INTEGER, an INTEGER, de INTEGER, description TEXT, answerPronunciation TEXT, answerJp TEXT, miss1Jp TEXT, miss2Jp TEXT, miss3Jp TEXT, synonymJp TEXT, antonymJp TEXT, descriptionJp TEXT, usability INTEGER);
CREATE TABLE ToeicWord (segmentId INTEGER PRIMARY KEY NOT NULL, groupId INTEGER, answer TEXT, answerJp TEXT, miss1 INTEGER, miss2 INTEGER, miss3 INTEGER, pronunciation TEXT, levelId INTEGER, typeId INTEGER);
CREATE TABLE GrammerSegment (segmentId INTEGER PRIMARY KEY NOT NULL, levelId INTEGER, typeId INTEGER, title TEXT, explanation TEXT);
CREATE TABLE GrammerType (typeId INTEGER PRIMARY KEY NOT NULL, typeName TEXT, explanation TEXT);
CREATE TABLE GrammerTest (testId INTEGER PRIMARY KEY NOT NULL, levelId INTEGER, segmentId INTEGER, formId INTEGER, question TEXT, explanation TEXT, answer TEXT, miss1 TEXT, miss2 TEXT, miss3 TEXT, subjectId TEXT, jpSelection INTEGER, questionPronunciation TEXT, questionJp TEXT, answerJp TEXT, miss1Jp TEXT, miss2Jp TEXT, miss3Jp TEXT);
CREATE TABLE CenterTest (testId INTEGER PRIMARY KEY NOT NULL, levelId INTEGER, typeId INTEGER, question TEXT, answer TEXT, miss1 TEXT, miss2 TEXT, miss3 TEXT, subjectId TEXT, explanation TEXT, questionJp TEXT, answerJp TEXT, miss1Jp TEXT, miss2Jp TEXT, miss3Jp TEXT);
CREATE TABLE PronunciationSegment (segmentId INTEGER PRIMARY KEY NOT NULL, levelId INTEGER, typeId INTEGER, mark TEXT, title TEXT, trick TEXT, explanation TEXT, bookRef INTEGER, link TEXT);
CREATE TABLE PronunciationTest (testId INTEGER PRIMARY KEY NOT NULL, answerId INTEGER, sameId INTEGER, different1Id INTEGER, different2Id INTEGER, different3Id INTEGER);
CREATE TABLE PronunciationWordDefinition (id INTEGER PRIMARY KEY NOT NULL, segmentId INTEGER, word TEXT, pronunciation TEXT, kana TEXT, japanese TEXT);
CREATE TABLE PiyoComment (min INTEGER PRIMARY KEY NOT NULL, max INTEGER, icon INTEGER, comment TEXT);
CREATE TABLE Endroll (id TEXT PRIMARY KEY NOT NULL, text TEXT, comment TEXT, shape TEXT, explore TEXT, cardId INTEGER);
CREATE TABLE Word (id INTEGER PRIMARY KEY NOT NULL, word TEXT, japanese TEXT, level INTEGER);
