using System;
using System.Data.SqlClient;
using Xunit;

namespace Backend.Tests
{
    // The case database jobs through the SqlServer stand-in: SqlClient as DBUtils uses it.
    public class SqlServerTests
    {
        [Fact]
        public void RolledBackTransactionLeavesNoRow()
        {
            using (var db = new Database())
            {
                using (var connection = new SqlConnection(db.ConnectionString))
                {
                    connection.Open();
                    using (var transaction = connection.BeginTransaction())
                    {
                        var insert = new SqlCommand("INSERT INTO tbZip (Zip, City) VALUES (@Zip, @City)", connection, transaction);
                        insert.Parameters.AddWithValue("Zip", "0150");
                        insert.Parameters.AddWithValue("City", "Oslo");
                        Assert.Equal(1, insert.ExecuteNonQuery());
                        Assert.Equal(1, new SqlCommand("SELECT COUNT(*) FROM tbZip", connection, transaction).ExecuteScalar());
                        transaction.Rollback();
                    }
                }
                Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM tbZip"));
                Assert.Equal(1, db.Execute("INSERT INTO tbZip (Zip, City) VALUES (@p0, @p1)", "0150", "Oslo"));
                Assert.Equal("Oslo", db.Scalar("SELECT City FROM tbZip WHERE Zip = @p0", "0150"));
            }
        }
    }
}
