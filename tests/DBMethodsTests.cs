/*
 * Checks that a table.column%type resolves against the SQLite test database regardless of case,
 * that an unknown column or a name without a table gives null, and that without a database the
 * text is returned unchanged.
 */
using plsqlutils.plsqldoc.reader;
using Xunit;

namespace Tests
{
    public class DBMethodsTests
    {
        [Fact]
        public void PercentTypeIsLookedUpOnlyWhenADatabaseIsGiven()
        {
            string db = TestDatabase.Create();

            Assert.Equal("varchar2", DBMethods.PlSqlAutoTypeToActualType("People.Name%TYPE", "u", "p", db));
            Assert.Null(DBMethods.PlSqlAutoTypeToActualType("people.missing%type", "u", "p", db));
            Assert.Null(DBMethods.PlSqlAutoTypeToActualType("name%type", "u", "p", db));
            Assert.Equal("people.name%type", DBMethods.PlSqlAutoTypeToActualType("people.name%type", null, null, null));
        }
    }
}
