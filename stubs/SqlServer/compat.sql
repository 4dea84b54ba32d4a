-- Part of the SQL Server stand-in (see SqlServerConnection.cs): SQL Server's own functions,
-- operators and views that the program's T-SQL calls, created in the PostgreSQL database.
-- Loaded before db/schema.sql.

-- GETDATE(): the server's local date and time, to the millisecond as on SQL Server.
CREATE FUNCTION getdate() RETURNS timestamp LANGUAGE sql STABLE
    AS $$ SELECT statement_timestamp()::timestamp(3) $$;

-- ISNULL(a, b): b where a is null, in the type both share.
CREATE FUNCTION isnull(anycompatible, anycompatible) RETURNS anycompatible LANGUAGE sql IMMUTABLE
    AS $$ SELECT COALESCE($1, $2) $$;

-- LEN(s): length without trailing blanks.
CREATE FUNCTION len(text) RETURNS int LANGUAGE sql IMMUTABLE
    AS $$ SELECT length(rtrim($1, ' ')) $$;

-- ISNUMERIC(s): 1 where s reads as a number, else 0.
CREATE FUNCTION isnumeric(text) RETURNS int LANGUAGE sql IMMUTABLE
    AS $$ SELECT CASE WHEN $1 COLLATE "C" ~ '^\s*[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?\s*$' THEN 1 ELSE 0 END $$;

-- ISNUMERIC of a number: 1 unless null.
CREATE FUNCTION isnumeric(double precision) RETURNS int LANGUAGE sql IMMUTABLE
    AS $$ SELECT CASE WHEN $1 IS NULL THEN 0 ELSE 1 END $$;

-- STUFF(s, start, length, replacement).
CREATE FUNCTION stuff(text, int, int, text) RETURNS text LANGUAGE sql IMMUTABLE
    AS $$ SELECT overlay($1 PLACING $4 FROM $2 FOR $3) $$;

-- String concatenation with +.
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);

-- SQL Server's catalog views, by the names the T-SQL uses: the tables and views of the
-- database and their columns, names in their original spelling (sys.spellings, filled by
-- db/schema.sql for the names that are not all upper case) and compared case-insensitively.
CREATE COLLATION ci (provider = icu, locale = 'und-u-ks-level2', deterministic = false);
CREATE SCHEMA sys;
CREATE TABLE sys.spellings (name varchar(128) PRIMARY KEY);
CREATE VIEW sys.objects AS
    SELECT c.oid::int AS object_id, upper(c.relname)::varchar COLLATE ci AS name,
           CASE c.relkind WHEN 'v' THEN 'V' ELSE 'U' END::char(2) AS type
    FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
    WHERE n.nspname = current_schema() AND c.relkind IN ('r', 'v', 'p');
CREATE VIEW sys.columns AS
    SELECT a.attrelid::int AS object_id,
           coalesce(s.name, upper(a.attname))::varchar COLLATE ci AS name, a.attnum::int AS column_id
    FROM pg_attribute a
    JOIN sys.objects o ON o.object_id = a.attrelid::int
    LEFT JOIN sys.spellings s ON lower(s.name) = a.attname
    WHERE a.attnum > 0 AND NOT a.attisdropped;
