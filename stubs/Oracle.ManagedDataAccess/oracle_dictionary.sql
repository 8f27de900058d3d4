-- Stand-in for Oracle's server: the data dictionary views that the project reads, over
-- PostgreSQL's catalog, for the current schema's objects. They live in schema oracle, after the
-- user's own schemas on the search_path, so that they don't list themselves. Names come in
-- capitals, as Oracle stores unquoted names.
CREATE SCHEMA oracle;
GRANT USAGE ON SCHEMA oracle TO PUBLIC;

-- Oracle's column types, so that schemas written for Oracle load.
CREATE DOMAIN oracle.number AS numeric;
CREATE DOMAIN oracle.blob AS bytea;

CREATE VIEW oracle.user_tables AS
SELECT upper(c.relname) AS table_name,
       CASE WHEN c.reltuples >= 0 THEN c.reltuples::bigint END AS num_rows
  FROM pg_class c
 WHERE c.relkind IN ('r', 'p') AND c.relnamespace = current_schema()::text::regnamespace;

CREATE VIEW oracle.user_tab_columns AS
SELECT upper(c.table_name) AS table_name,
       upper(c.column_name) AS column_name,
       t.data_type,
       CASE t.data_type WHEN 'NUMBER' THEN 22 WHEN 'DATE' THEN 7 WHEN 'BLOB' THEN 4000
            ELSE coalesce(c.character_maximum_length, c.character_octet_length, 0) END AS data_length,
       CASE WHEN c.numeric_precision_radix = 10 THEN c.numeric_precision END AS data_precision,
       c.numeric_scale AS data_scale,
       CASE c.is_nullable WHEN 'YES' THEN 'Y' ELSE 'N' END AS nullable,
       c.column_default AS data_default
  FROM information_schema.columns c,
       LATERAL (SELECT CASE
           WHEN coalesce(c.domain_name, c.udt_name) IN ('number', 'numeric', 'int2', 'int4', 'int8', 'float4', 'float8') THEN 'NUMBER'
           WHEN coalesce(c.domain_name, c.udt_name) IN ('varchar', 'text') THEN 'VARCHAR2'
           WHEN coalesce(c.domain_name, c.udt_name) IN ('blob', 'bytea') THEN 'BLOB'
           WHEN c.udt_name = 'bpchar' THEN 'CHAR'
           ELSE upper(coalesce(c.domain_name, c.udt_name)) END AS data_type) t
 WHERE c.table_schema = current_schema();

CREATE VIEW oracle.user_col_comments AS
SELECT upper(c.relname) AS table_name, upper(a.attname) AS column_name,
       col_description(c.oid, a.attnum) AS comments
  FROM pg_class c JOIN pg_attribute a ON a.attrelid = c.oid AND a.attnum > 0 AND NOT a.attisdropped
 WHERE c.relkind IN ('r', 'p', 'v') AND c.relnamespace = current_schema()::text::regnamespace;

CREATE VIEW oracle.user_constraints AS
SELECT upper(k.conname) AS constraint_name, upper(k.contype::text) AS constraint_type,
       upper(c.relname) AS table_name
  FROM pg_constraint k JOIN pg_class c ON c.oid = k.conrelid
 WHERE c.relnamespace = current_schema()::text::regnamespace;

CREATE VIEW oracle.user_cons_columns AS
SELECT upper(k.conname) AS constraint_name, upper(c.relname) AS table_name,
       upper(a.attname) AS column_name
  FROM pg_constraint k JOIN pg_class c ON c.oid = k.conrelid
  JOIN pg_attribute a ON a.attrelid = k.conrelid AND a.attnum = ANY (k.conkey)
 WHERE c.relnamespace = current_schema()::text::regnamespace;

CREATE VIEW oracle.user_views AS
SELECT upper(viewname) AS view_name, definition AS text
  FROM pg_views
 WHERE schemaname = current_schema();

GRANT SELECT ON ALL TABLES IN SCHEMA oracle TO PUBLIC;
