/*
 * Checks DatabaseInitializer through TempDatabase. A new database should have migrations up to at
 * least version 33, the duplicate_download_history table and the default download directory
 * setting. Running Initialize a second time must add no migration rows.
 */
using sytaRex.Infrastructure;
using Xunit;

namespace sytaRex.Infrastructure.Tests;

public class DatabaseInitializerTests
{
    [Fact]
    public void CreatesTheSchemaAndRunsAgainWithoutChanges()
    {
        using var db = new TempDatabase();
        var versions = db.Scalar("SELECT COUNT(*) FROM schema_migrations;");
        Assert.True(db.Scalar("SELECT MAX(version) FROM schema_migrations;") >= 33);
        Assert.Equal(1, db.Scalar("SELECT COUNT(*) FROM sqlite_master WHERE name='duplicate_download_history';"));
        Assert.Equal(1, db.Scalar("SELECT COUNT(*) FROM app_settings WHERE key='download_base_directory' AND value=$v;", ("$v", AppPaths.DefaultDownloadDirectory)));

        new DatabaseInitializer(db.Path).Initialize();

        Assert.Equal(versions, db.Scalar("SELECT COUNT(*) FROM schema_migrations;"));
    }
}
