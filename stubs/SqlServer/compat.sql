-- Part of the SQL Server stand-in (see SqlServerConnection.cs): SQL Server's own functions,
-- operators and views that the program's T-SQL calls, created in the PostgreSQL database.
-- Loaded before db/schema.sql.

-- GETDATE(): the server's local date and time, to the millisecond as on SQL Server.
CREATE FUNCTION getdate() RETURNS timestamp LANGUAGE sql STABLE
    AS $$ SELECT statement_timestamp()::timestamp(3) $$;
