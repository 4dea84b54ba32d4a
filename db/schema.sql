-- The program's tables and routines that the import / export module uses, in PostgreSQL.
-- Names are unquoted (folded to lower case), so the module's T-SQL resolves them in any case.
-- Flags are integers, as the module compares them with 0 and 1.

-- Export / import templates and the work breakdowns they are linked to (TEMP_TYPE 1: import
-- template, 0: export template), with the fields each template maps.
CREATE TABLE export_template_mst (
    template_id   int PRIMARY KEY,
    template_name varchar(250) NOT NULL,
    geno_key      int,
    temp_type     int NOT NULL DEFAULT 1
);

CREATE TABLE export_template_wbs_link (
    template_id int NOT NULL REFERENCES export_template_mst,
    wbs_id      int NOT NULL,
    PRIMARY KEY (template_id, wbs_id)
);

CREATE TABLE export_template_mapping_fields (
    template_id    int NOT NULL REFERENCES export_template_mst,
    field_name     varchar(128) NOT NULL,
    field_desc     varchar(250),
    sl_no          int,
    is_rule_custom int NOT NULL DEFAULT 0,
    is_hidden      int NOT NULL DEFAULT 0
);
