// J72 cloud backup, J73 restore, J74 one active device, J75 transfer code out, J76 transfer in; then the rules
// they rest on (TransferLogic's codes and zip, BackUpManager's chunks, saved ids and key).
using Xunit;

public class BackupTests
{
    /// <summary>
    /// Preference database file passed to game.Sql; the IntPref and StringPref tables read below
    /// live in it.
    /// </summary>
    const string Pref = "EnglishRPGPref.bytes";
    /// <summary>
    /// Player database holding CardOnHand, QuestionIndex and SegmentIndex, which the backup,
    /// restore and transfer checks compare.
    /// </summary>
    const string Dynamic = "EnglishRPGDynamic.bytes";

    /// <summary>
    /// Returns the printed value of one IntPref row; the tests expect an empty string when the key
    /// has not been written yet, as with PREF_KEY_NEED_GPGS after a failed sign-in.
    /// </summary>
    static string IntPref(GameRun game, string key)
    {
        return game.Sql(Pref, "select value from IntPref where key='" + key + "'");
    }

    /// <summary>
    /// The user id is what backup, restore and transfer carry across data folders, so the tests
    /// compare it between two games.
    /// </summary>
    static string UserId(GameRun game)
    {
        return game.Sql(Pref, "select value from StringPref where key='UserInfoDaouserId'");
    }

    /// <summary>
    /// A played save that issues a transfer code: the first try has no user id yet (refused, and the id is
    /// fetched), the second registers. Returns what the host printed.
    /// </summary>
    static string TransferOut(GameRun game)
    {
        // The show after the first attempt captures the refusal; OkButton closes it, and the final
        // wait 3 lets the second attempt register before the closing show prints the issued id and
        // password.
        return game.Run("click ScreenTop/ButtonTransfer\nclick ButtonTo\nclick ConfirmTransferTo/ButtonTransfer\nshow\nwait 2\n"
            + "click OkButton\nclick ScreenTop/ButtonTransfer\nclick ButtonTo\nclick ConfirmTransferTo/ButtonTransfer\nwait 3\nshow");
    }

    /// <summary>Signs both data folders in to Play Games as one new user sharing one saved-games folder.</summary>
    static void SameUser(GameRun first, GameRun second)
    {
        // A fresh 32-hex-digit id per call keeps each test's saved games apart from every other
        // run.
        string user = System.Guid.NewGuid().ToString("N");
        foreach (var game in new[] { first, second })
        {
            game.Settings["GPG_USER"] = user;
            // Both games use the first game's folder, so the second reads what the first wrote;
            // SameUser(game, game) only gives one game these settings.
            game.Settings["GPG_SAVE_DIR"] = Path.Combine(first.DataDir, "gpg");
        }
    }

    static string SavedGames(GameRun game)
    {
        // Saved games live in a subfolder named after the user.
        string folder = Path.Combine(game.Settings["GPG_SAVE_DIR"], game.Settings["GPG_USER"]);
        // Each file becomes "name:length" and the list is sorted, so the regexes below can match a
        // fixed order such as "dbdata_1_0:524288 dbdata_1_1:524288 prefdata1:…".
        return string.Join(" ", Directory.GetFiles(folder).Select(f => Path.GetFileName(f) + ":" + new FileInfo(f).Length).Order());
    }

    /// <summary>
    /// Goes from the title to the map, opens the backup popup, flips its toggle and prints the
    /// result; J72 runs it once with sign-in failing and once succeeding.
    /// </summary>
    const string BackUpToggle = "click ScreenTopStart\nwait 3\nclick ButtonMenu\nclick ButtonBackUp\nclick Toggle\nwait 1\nshow";
    /// <summary>
    /// Confirms the restore from the title, waits for the load, prints the outcome and closes the
    /// result popup.
    /// </summary>
    const string Restore = "click BackUpButton\nclick PopUpCommonYesOff\nwait 3\nshow\nclick OkButton";

    /// <summary>Turns the cloud backup on, then enters the map again, where the daily backup runs.</summary>
    static void BackUp(GameRun game)
    {
        game.Run(BackUpToggle);
        // The wait of 5 leaves time for the upload that starts when the map is entered.
        game.Run("click ScreenTopStart\nwait 5");
    }

    static string TransferIn(GameRun game, string id, string password)
    {
        // The id and the password go into two prompts one after another, each confirmed with
        // ButtonOk.
        return game.Run("click ScreenTop/ButtonTransfer\nclick ButtonFrom\ntype " + id + "\nclick ButtonOk\ntype " + password
            + "\nclick ButtonOk\nwait 3\nshow\nclick OkButton");
    }

    [Fact]
    public void J72_BackupIsTurnedOnAndTheMapSavesItOnceADay()
    {
        using var game = new GameRun();
        SameUser(game, game);
        game.PlayedSave();
        // With sign-in forced to fail, the toggle shows the error and PREF_KEY_NEED_GPGS stays
        // unwritten.
        game.Settings["GPG_SIGNIN_FAIL"] = "1";
        Assert.Contains("Title: アカウントの認証に失敗しました。", game.Run(BackUpToggle));
        Assert.Equal("", IntPref(game, "PREF_KEY_NEED_GPGS"));

        game.Settings.Remove("GPG_SIGNIN_FAIL");
        game.Run(BackUpToggle);
        Assert.Equal("1", IntPref(game, "PREF_KEY_NEED_GPGS"));
        string output = game.Run("click ScreenTopStart\nwait 5\nclick ButtonMenu\nclick ButtonBackUp\nshow");
        // Eight digits, year first, the same form the game stores in PK_BACKUP_DATE.
        string today = System.DateTime.Now.ToString("yyyyMMdd");
        Assert.Contains("PopUp: PopUpMenuBackUp\n  Date: " + today, output);
        Assert.Equal(today, IntPref(game, "PK_BACKUP_DATE"));
        // A first backup writes generation 1: one database chunk and one preference file.
        Assert.Matches("^dbdata_1_0:[0-9]+ prefdata1:[0-9]+$", SavedGames(game));
        string folder = Path.Combine(game.Settings["GPG_SAVE_DIR"], game.Settings["GPG_USER"]);
        // The preference file is zipped UTF-8 JSON and the database chunk is a zipped SQLite file,
        // whose header begins "SQLite format 3".
        Assert.Contains("\"UserInfoDaouserId\":\"" + UserId(game) + "\"",
            TransferLogic.GetUTF8StringFromByte(TransferLogic.UnZipFromBytes(File.ReadAllBytes(Path.Combine(folder, "prefdata1")))));
        Assert.StartsWith("SQLite format 3", TransferLogic.GetUTF8StringFromByte(TransferLogic.UnZipFromBytes(File.ReadAllBytes(Path.Combine(folder, "dbdata_1_0")))));
    }

    [Fact]
    public void J73_ASecondDeviceRestoresTheBackup()
    {
        using var first = new GameRun();
        using var second = new GameRun();
        first.PlayedSave();
        SameUser(first, second);
        // Before the first device has backed up, the restore finds nothing.
        Assert.Contains("Note: バックアップデータ存在しません。", second.Run(Restore));

        first.Sql(Pref, "insert or replace into IntPref(key, value) values ('UserInfoDaogold', 4321)");
        // The doubled quote is SQL escaping and "%25" is stored as is; the check after the restore
        // shows the text comes back unchanged, with no URL decoding.
        first.Sql(Pref, "insert or replace into StringPref(key, value) values ('PRE_KEY_USECOMMENT', 'Let''s go 1+1 100%25!')");
        first.Sql(Dynamic, "insert into CardOnHand(cardId, level, ex, exceedLimit, locked) values (21, 7, 0, 0, 0)");
        BackUp(first);
        string output = second.Run(Restore);
        Assert.Contains("Title: データのロードに成功しました。\n  Note: いったんアプリを終了します。\\n今後とも宜しく願いします！", output);
        // A successful restore ends with the app quitting, so the next Run starts fresh.
        Assert.Contains("[Log] Quit", output);
        Assert.Equal(UserId(first), UserId(second));
        Assert.Equal("4321", IntPref(second, "UserInfoDaogold"));
        Assert.Equal("Let's go 1+1 100%25!", second.Sql(Pref, "select value from StringPref where key='PRE_KEY_USECOMMENT'"));
        // The starter deck (cards 9999, 49, 112, 133 and 146 at level 1) followed by the inserted
        // card 21 at level 7, ordered by id.
        Assert.Equal("9999|1\n49|1\n112|1\n133|1\n146|1\n21|7", second.Sql(Dynamic, "select cardId, level from CardOnHand order by id"));
    }

    [Fact]
    public void J74_ASecondDeviceTakesOverAndTheFirstIsBlocked()
    {
        using var first = new GameRun();
        using var second = new GameRun();
        // Enters the map from the title, prints any prompt, and accepts it with PopUpCommonYesOff.
        string start = "click ScreenTopStart\nwait 3\nshow\nclick PopUpCommonYesOff\nwait 2";
        // A random nine-digit id is written into both saves, so two devices claim one user.
        string id = System.Random.Shared.Next(200000000, 999999999).ToString();
        foreach (var game in new[] { first, second })
        {
            game.PlayedSave();
            game.Run("click ScreenTopStart\nwait 3");
            game.Run("click ScreenTopStart\nwait 3");
            game.Sql(Pref, "insert or replace into StringPref(key, value) values ('UserInfoDaouserId', '" + id + "')");
        }

        // The first device to start is not asked; the second is asked, takes over by accepting,
        // and is not asked again after that.
        Assert.DoesNotContain("ConfirmCommonYesNo", first.Run(start));
        Assert.Contains("Title: この端末で英語物語を利用しますか？", second.Run(start));
        Assert.DoesNotContain("ConfirmCommonYesNo", second.Run(start));
        // The first device, no longer the active one, is now refused and quits.
        string blocked = first.Run(start);
        Assert.Contains("Title: この端末で利用できません。", blocked);
        // The mail link carries the user id and the first device's PK_DEVICEID.
        Assert.Contains("OpenURL: mailto:support@app-support.example?subject=ToUseThisAccount&body=userId_" + id
            + "deviseId" + IntPref(first, "PK_DEVICEID"), blocked);
        Assert.Contains("[Log] Quit", blocked);
    }

    [Fact]
    public void J75_TransferCodeIsIssuedThenCancelledOnTheNextStart()
    {
        using var game = new GameRun();
        game.PlayedSave();
        string output = TransferOut(game);
        Assert.Contains("Title: 引継できません。", output);
        // The issued password is stored in PRE_KEY_TRANSFER_FROM_PASSWORD, so the tests can type
        // it on the other device.
        string password = IntPref(game, "PRE_KEY_TRANSFER_FROM_PASSWORD");
        Assert.Contains("Confirm: ConfirmTransferToSuccess\n  Id: " + UserId(game) + "\n  Password: " + password, output);
        Assert.Equal("1", IntPref(game, "PRE_KEY_TRANSFER_FLAG"));
        // Issuing a code drops QuestionIndex and SegmentIndex; after the cancel below both are
        // back, so the count goes from 0 to 2.
        Assert.Equal("0", game.Sql(Dynamic, "select count(*) from sqlite_master where name in ('QuestionIndex', 'SegmentIndex')"));

        // While PRE_KEY_TRANSFER_FLAG is 1, the next start shows the pending code; ButtonCancel
        // cancels it and clears the flag.
        output = game.Run("click ScreenTopStart\nwait 2\nshow\nclick ButtonCancel\nwait 2\nshow");
        Assert.Contains("Confirm: ConfirmTransferCancel\n  Id: " + UserId(game) + "\n  Password: " + password, output);
        Assert.Contains("Confirm: ConfirmTransferCancelSuccess", output);
        Assert.Equal("0", IntPref(game, "PRE_KEY_TRANSFER_FLAG"));
        Assert.Equal("2", game.Sql(Dynamic, "select count(*) from sqlite_master where name in ('QuestionIndex', 'SegmentIndex')"));
    }

    [Fact]
    public void J76_TransferInReplacesTheSaveWithTheFirstOne()
    {
        using var from = new GameRun();
        using var to = new GameRun();
        from.PlayedSave();
        to.PlayedSave();
        from.Sql(Pref, "insert or replace into IntPref(key, value) values ('UserInfoDaogold', 4321)");
        from.Sql(Dynamic, "insert into CardOnHand(cardId, level, ex, exceedLimit, locked) values (21, 7, 0, 0, 0)");
        TransferOut(from);
        string id = UserId(from);

        // A wrong password ("1") gets the not-registered refusal and leaves the receiving save
        // untouched for the real attempt.
        Assert.Contains("Title: id又はpasswordが未登録です", TransferIn(to, id, "1"));
        string output = TransferIn(to, id, IntPref(from, "PRE_KEY_TRANSFER_FROM_PASSWORD"));
        Assert.Contains("Title: 引継に成功しました！", output);
        Assert.Contains("[Log] Quit", output);
        Assert.Equal(id, UserId(to));
        Assert.Equal("4321", IntPref(to, "UserInfoDaogold"));
        Assert.Equal("9999|1\n49|1\n112|1\n133|1\n146|1\n21|7", to.Sql(Dynamic, "select cardId, level from CardOnHand order by id"));
        // The receiving save has QuestionIndex with rows, unlike the sending save, which loses the
        // table when it issues a code.
        Assert.NotEqual("0", to.Sql(Dynamic, "select count(*) from QuestionIndex"));
    }

    [Fact]
    public void TransferCodesAnswerACancelledAndADoneTransfer()
    {
        using var from = new GameRun();
        using var to = new GameRun();
        from.PlayedSave();
        to.PlayedSave();
        TransferOut(from);
        string id = UserId(from);
        string password = IntPref(from, "PRE_KEY_TRANSFER_FROM_PASSWORD");
        // Cancelling on the sending device makes the old code answer with the cancelled message.
        from.Run("click ScreenTopStart\nwait 2\nclick ButtonCancel\nwait 2");
        Assert.Contains("Title: 引継中止処理が行われました", TransferIn(to, id, password));

        // A second code is issued for the same user id; once it has been used, the sender sees
        // ConfirmTransferAlready on its next start and the code cannot be used again.
        TransferOut(from);
        password = IntPref(from, "PRE_KEY_TRANSFER_FROM_PASSWORD");
        TransferIn(to, id, password);
        Assert.Contains("Confirm: ConfirmTransferAlready", from.Run("click ScreenTopStart\nwait 2\nshow"));
        Assert.Contains("Title: 既に引継が行われてます", TransferIn(to, id, password));
    }

    [Fact]
    public void BackupIsSavedOnceADayInPaddedChunksAndTheOlderBackupIsDeleted()
    {
        using var first = new GameRun();
        using var second = new GameRun();
        first.PlayedSave();
        SameUser(first, second);
        // An 800000-byte random blob pushes the database past one 524288-byte chunk, so it takes
        // two chunks and the last one is padded to full size.
        first.Sql(Dynamic, "create table Filler(b blob); insert into Filler values (randomblob(800000))");
        // substr is 1-based, so bytes 799901 to 800000 are the blob's last 100 bytes; the restore
        // must bring back both the length and this tail.
        string filler = "select length(b), hex(substr(b, 799901, 100)) from Filler";
        string expected = first.Sql(Dynamic, filler);
        BackUp(first);
        // A second map entry on the same day writes nothing new.
        first.Run("click ScreenTopStart\nwait 5");
        Assert.Matches("^dbdata_1_0:524288 dbdata_1_1:524288 prefdata1:[0-9]+$", SavedGames(first));

        // Zeroing PK_BACKUP_DATE makes the next map entry back up again as generation 2; the
        // anchored regex shows that no generation-1 file is left.
        first.Sql(Pref, "update IntPref set value = 0 where key = 'PK_BACKUP_DATE'");
        first.Run("click ScreenTopStart\nwait 5");
        Assert.Matches("^dbdata_2_0:524288 dbdata_2_1:524288 prefdata2:[0-9]+$", SavedGames(first));

        // The second device restores generation 2, and the blob's length and tail match the
        // originals.
        Assert.Contains("Title: データのロードに成功しました。", second.Run(Restore));
        Assert.Equal(expected, second.Sql(Dynamic, filler));
    }

    [Fact]
    public void TransferZipKeepsOneEntryNamedDefaultName()
    {
        byte[] data = TransferLogic.GetByteFromUTF8String("{\"UserInfoDaogold\":4321}");
        // Zip and unzip round-trip the bytes, and so do Base64 encoding and decoding.
        Assert.Equal(data, TransferLogic.UnZipFromBytes(TransferLogic.ZipFromBytes(data)));
        Assert.Equal(data, TransferLogic.GetByteFromBase64String(TransferLogic.GetBase64StringFromByte(data)));
        // An empty input round-trips to an empty array.
        Assert.Empty(TransferLogic.UnZipFromBytes(TransferLogic.ZipFromBytes(new byte[0])));
        // A zip whose single entry has another name makes UnZipFromBytes throw ArgumentException.
        Assert.Throws<System.ArgumentException>(() => TransferLogic.UnZipFromBytes(TransferLogic.ZipFromBytes(data, "other")));
    }

    [Fact]
    public void BackupKeyIsTheHexHmacSha256OfTheUser()
    {
        // The expected value is the well-known HMAC-SHA256 of this sentence under the key "key",
        // as 64 lowercase hex digits.
        Assert.Equal("f7bc83f430538424b13298e6aa6fb143ef4d59a14946175997479dbc2d1a3cd8",
            BackUpManager.calcMd5("The quick brown fox jumps over the lazy dog", "key"));
    }
}
