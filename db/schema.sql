-- The program's tables and routines that the import / export module uses, in PostgreSQL.
-- Names are unquoted (folded to lower case), so the module's T-SQL resolves them in any case.
-- Flags are integers, as the module compares them with 0 and 1. Text columns compare without
-- regard to case (collation ci of compat.sql), as they did on SQL Server.
-- Only the tables and columns that the module's SQL, or C# reading a SELECT * result or filling a
-- bulk copy, uses are here; other columns the program may have are left out.
-- Columns whose names SQL Server had with blanks or mixed case are quoted in lower case (the
-- stand-in turns [Task Priority] into "task priority"); sys.spellings at the end keeps their
-- original spelling.

-- Export / import templates and the work breakdowns they are linked to (TEMP_TYPE 1: import
-- template, 0: export template), with the fields each template maps.
CREATE TABLE export_template_mst (
    template_id   int PRIMARY KEY,
    template_name varchar(250) COLLATE ci NOT NULL,
    geno_key      int,
    temp_type     int NOT NULL DEFAULT 1,
    -- the stored spreadsheet of a template that maps no fields (CommomSearch.Get_NonMappedTemplates,
    -- frmBulkImport.cs:986-992, WBSTools.cs:585-588)
    file_id         int,
    original_f_name varchar(260) COLLATE ci
);

CREATE TABLE export_template_wbs_link (
    template_id int NOT NULL REFERENCES export_template_mst,
    wbs_id      int NOT NULL,
    PRIMARY KEY (template_id, wbs_id)
);

CREATE TABLE export_template_mapping_fields (
    template_id    int NOT NULL REFERENCES export_template_mst,
    field_name     varchar(128) COLLATE ci NOT NULL,
    field_desc     varchar(250) COLLATE ci,
    sl_no          int,
    is_rule_custom int NOT NULL DEFAULT 0,
    is_hidden      int NOT NULL DEFAULT 0
);

-- Projects (orders) and their work breakdowns (WBS headers).
CREATE TABLE order_master (
    order_id          int PRIMARY KEY,
    order_no          varchar(100) COLLATE ci,
    customer          varchar(50) COLLATE ci,
    start_date        timestamp,
    end_date          timestamp,
    rev_series_id     int,
    doc_rev_series_id int,
    -- the project's cost of a man hour (OrderTools.Get_ManHourRate)
    man_hour_rate     numeric(18,4),
    -- 1 when the project's progress is reported by packages (frmImportWizard.UpdateBulkImport.cs:621-637)
    is_package_based_progress int
);

CREATE TABLE wbs_header (
    wbs_id   int PRIMARY KEY,
    order_id int,
    wbs_name varchar(255) COLLATE ci
);

-- The tasks of a work breakdown. TASK_ID is written by the program (rows of a WBS are deleted
-- and copied back with their ids), so it is no identity column. STATUS 4 is "completed".
-- AREACODE_ID holds ORDER_AREA.ORD_AREA_ID, STRUCTURE_ID holds ORDER_SYSTEM.ORD_SYS_ID.
-- PRIORITY (0 low, 1 medium, 2 high), IS_CUST_SCH, FORECAST_START_DATE and the *_MANUAL dates
-- are set by the C# on rows read with SELECT * (frmImportWizard.GetNullDataFromDBMSP.cs:401-540,
-- frmExportToWBS.GetNullDataFromDB.cs:901-1033); the latter rows are copied back (frmExportToWBS.ModifyWbsBulkCopy.cs:105).
CREATE TABLE wbs_details (
    task_id                 int PRIMARY KEY,
    wbs_id                  int,
    parent_id               int,
    slno                    int,
    task_revno              int,
    task_level              int,
    task_name               varchar(255) COLLATE ci,
    task_code               varchar(100) COLLATE ci,
    wbs_code                varchar(100) COLLATE ci,
    status                  int,
    is_summary              int,
    is_milestone            int,
    is_cust_sch             int,
    priority                int,
    is_deleted              int DEFAULT 0,
    is_documenttask         int,
    status_update_method    int,
    edit_actual             int,
    geno_key                int,
    doc_geno_key            int,
    doc_no                  varchar(100) COLLATE ci,
    sheet_no                varchar(16) COLLATE ci,
    vendor_doc_no           varchar(100) COLLATE ci,
    client_doc_no           varchar(100) COLLATE ci,
    doc_orgin_code          varchar(50) COLLATE ci,
    orgin_name_code         varchar(50) COLLATE ci,
    apr_req_code            varchar(16) COLLATE ci,
    wf_team_id              int,
    structure_id            int,
    areacode_id             int,
    remarks                 varchar(2000) COLLATE ci,
    percent_completed       numeric(18,4),
    budgeted_duration       numeric(18,4),
    budgeted_cost           numeric(18,4),
    contribution_to_project numeric(18,4),
    cust_weightage          numeric(18,4),
    sch_start_date          timestamp,
    sch_finish_date         timestamp,
    forecast_start_date     timestamp,
    forecast_finish_date    timestamp,
    plan_start_date         timestamp,
    plan_finish_date        timestamp,
    intr_start_date         timestamp,
    intr_finish_date        timestamp,
    act_start_date          timestamp,
    act_finish_date         timestamp,
    act_start_date_manual   timestamp,
    act_finish_date_manual  timestamp,
    doc_created_on          timestamp,
    approved_on             timestamp,
    approved_by             varchar(100) COLLATE ci,
    external_applink_id     int,
    last_edited_by          varchar(100) COLLATE ci,
    last_edited_on          timestamp,
    -- the task's planning values that the gateway's bulk import and update write
    -- (INPUT_TASK_DETAILS, frmImportWizard.BulkUpdateTaskToNucleus.cs:449-1076; the TASKS rows of
    -- frmImportWizard.AddNewTaskRow.cs:368-966)
    early_start_date        timestamp,
    early_finish_date       timestamp,
    early_percent           numeric(18,4),
    late_start_date         timestamp,
    late_finish_date        timestamp,
    late_percent            numeric(18,4),
    constraint_start        timestamp,
    constraint_finish       timestamp,
    forecast_duration       numeric(18,4),
    forecast_cost           numeric(18,4),
    forecast_quantity       numeric(18,4),
    actual_cost             numeric(18,4),
    actual_quantity         numeric(18,4),
    budgeted_quantity       numeric(18,4),
    as_built_quantity       numeric(18,4),
    weightage               numeric(18,4),
    conversion_factor       numeric(18,4),
    alpha_value             numeric(18,4),
    beta_value              numeric(18,4),
    planning_mode           int,
    progress_value_type     int,
    contribution_towards    int,
    beta_distribution_type  int,
    beta_interval           int,
    uom                     varchar(50) COLLATE ci
);

-- Users of a task (privileged task resources) and the users' planned durations on tasks, with
-- the earlier task revisions' users.
CREATE TABLE wbs_task_users (
    task_id        int,
    task_revno     int,
    login_name     varchar(100) COLLATE ci,
    last_edited_by varchar(100) COLLATE ci,
    last_edited_on timestamp
);

CREATE TABLE wbs_task_users_rev (
    task_id    int,
    task_revno int,
    login_name varchar(100) COLLATE ci
);

CREATE TABLE wbs_task_resource_dur (
    task_id        int,
    task_revno     int,
    login_name     varchar(100) COLLATE ci,
    duration       numeric(18,4),
    group_code     int,
    last_edited_by varchar(100) COLLATE ci,
    last_edited_on timestamp
);

-- Predecessor / successor links of tasks.
CREATE TABLE task_linked_wbs (
    task_id    int,
    task_revno int,
    wbs_id     int,
    pre_tasks  varchar(50) COLLATE ci,
    suc_tasks  varchar(50) COLLATE ci,
    created_by varchar(100) COLLATE ci,
    created_on timestamp
);

CREATE TABLE task_linked_wbs_dtl (
    task_id     int,
    pre_task_id int,
    type        varchar(10) COLLATE ci,
    lag         numeric(18,4)
);

-- Documents and other objects linked to tasks (OBJECT_TYPE 0: document, LINK_TYPE 0: link),
-- the document register and the workflow runs of objects (OBJECT_TYPE 'DOC', 'TSK').
CREATE TABLE wbs_objects (
    task_id     int,
    object_id   int,
    object_type int,
    link_type   int
);

CREATE TABLE doc_info (
    idoc_id  int PRIMARY KEY,
    doc_no   varchar(100) COLLATE ci,
    sheet_no varchar(16) COLLATE ci,
    -- the document's genealogy and numbers that cDocument.UpdateDocument writes
    -- (frmImportWizard.DocumentsAndResources.cs:478-506)
    geno_key      int,
    client_doc_no varchar(100) COLLATE ci,
    vendor_doc_no varchar(100) COLLATE ci,
    apr_req_code  varchar(16) COLLATE ci,
    -- the stored file of a document and its kind (DocumentTools.Add_File)
    file_id       int,
    doc_type      int
);

CREATE TABLE wf_run (
    run_id      int PRIMARY KEY,
    object_id   int,
    object_type varchar(10) COLLATE ci,
    status      int
);

CREATE TABLE wf_run_stage_status (
    run_id     int,
    routing_id int,
    status     int
);

CREATE TABLE wf_run_routing_history (
    routing_id     int,
    route_sub_type int,
    sent_to        varchar(100) COLLATE ci,
    status         int
);

-- Rules of credit (progress stages) of a project: rule sets and their rules, the stage and
-- criteria templates of the project, and the rules, stages and criteria given to each task
-- (with their earlier revisions).
CREATE TABLE order_rule_set_mstr (
    rule_set_id         int PRIMARY KEY,
    order_id            int,
    rule_set_name       varchar(250) COLLATE ci,
    progress_value_type int
);

CREATE TABLE order_rule_set (
    rule_set_id   int,
    rule_set_name varchar(250) COLLATE ci
);

CREATE TABLE order_rule (
    rule_id                         int PRIMARY KEY,
    rule_set_id                     int,
    sl_no                           int,
    rule_description                varchar(250) COLLATE ci,
    forecast_finish_date            timestamp,
    plan_finish_date                timestamp,
    completion_percentage_rule      numeric(18,4),
    completion_cust_percentage_rule numeric(18,4)
);

CREATE TABLE order_wfplan_template (
    project_id           int,
    rule_set_id          int,
    rule_id              int,
    wf_team_id           int,
    sl_no                int,
    sl_no_original       int,
    stage_name           varchar(32) COLLATE ci,
    description          varchar(128) COLLATE ci,
    plan_date            timestamp,
    plan_comp_date       timestamp,
    pcnt_completion      numeric(18,4),
    app_stat_code        varchar(16) COLLATE ci,
    status_code          varchar(32) COLLATE ci,
    user_rev_no          varchar(50) COLLATE ci,
    int_appr_status_code varchar(16) COLLATE ci
);

CREATE TABLE order_plan_template_dtl (
    project_id    int,
    rule_set_id   int,
    rule_id       int,
    sl_no         int,
    criteria_type int,
    criteria_code varchar(50) COLLATE ci
);

CREATE TABLE wbs_task_rule_set (
    task_id     int,
    task_rev_no int,
    rule_set_id int
);

CREATE TABLE wbs_task_rules (
    task_id               int,
    task_rev_no           int,
    rule_id               int,
    rule_type             int,
    sl_no                 int,
    stage_name            varchar(32) COLLATE ci,
    rule_description      varchar(250) COLLATE ci,
    wf_team_id            int,
    forecast_finish_date  timestamp,
    plan_finish_date      timestamp,
    act_finish_date       timestamp,
    early_finish_date     timestamp,
    late_finish_date      timestamp,
    completion_percentage numeric(18,4),
    schedule_code         varchar(20) COLLATE ci,
    app_stat_code         varchar(16) COLLATE ci,
    lcs_code              varchar(16) COLLATE ci,
    intr_stat_code        varchar(16) COLLATE ci,
    user_rev_no_value     varchar(50) COLLATE ci,
    -- a progress entry (RULE_TYPE 1) made under a rule, its earned quantity, and the customer's
    -- planned value of a rule (INPUT_RULE_CREATE / _UPDATE, frmImportWizard.BulkUpdateTaskToNucleus.cs:1360-1421)
    parent_rule_id        int,
    earned_value          numeric(18,4),
    cust_planned_value    numeric(18,4)
);

CREATE TABLE wbs_task_rules_dtl (
    task_id         int,
    rule_id         int,
    attribute_id    int,
    attribute_value varchar(50) COLLATE ci
);

CREATE TABLE wbs_wfstagedetails (
    plan_id               int,
    task_id               int,
    task_revno            int,
    sl_no                 int,
    ord_pln_sl_no         int,
    stage_name            varchar(32) COLLATE ci,
    description           varchar(128) COLLATE ci,
    plan_date             timestamp,
    plan_comp_date        timestamp,
    comp_date             timestamp,
    completion_percentage numeric(18,4),
    app_stat_code         varchar(16) COLLATE ci,
    status_code           varchar(32) COLLATE ci,
    manual_plan_stage     int
);

CREATE TABLE wbs_wfstagedetails_rev (
    plan_id               int,
    task_id               int,
    task_revno            int,
    sl_no                 int,
    ord_pln_sl_no         int,
    stage_name            varchar(32) COLLATE ci,
    description           varchar(128) COLLATE ci,
    plan_date             timestamp,
    plan_comp_date        timestamp,
    comp_date             timestamp,
    completion_percentage numeric(18,4),
    app_stat_code         varchar(16) COLLATE ci,
    status_code           varchar(32) COLLATE ci,
    manual_plan_stage     int
);

CREATE TABLE wbs_wf_plan_template_dtl (
    task_id       int,
    task_revno    int,
    sl_no         int,
    criteria_type int,
    criteria_code varchar(50) COLLATE ci
);

CREATE TABLE wbs_wf_plan_template_dtl_rev (
    task_id       int,
    task_revno    int,
    sl_no         int,
    criteria_type int,
    criteria_code varchar(50) COLLATE ci
);

-- Workflow teams, their stages (STAGE_TYPE), and which teams a module may use (MODULE_ID 1:
-- tasks, 0: documents).
CREATE TABLE wf_team_mst (
    wf_team_id   int PRIMARY KEY,
    wf_team_name varchar(100) COLLATE ci,
    wf_id        int,
    status       int
);

CREATE TABLE wf_team_stage_det (
    wf_team_id int,
    stage_name varchar(32) COLLATE ci,
    stage_type int,
    -- the user group that works the stage and the days allotted to it (cWorkFlow.GetResourcePool,
    -- GetLeadTime; WBSTools.QueriesAndResources.cs:356-440)
    group_code int,
    time_allot numeric(18,4)
);

CREATE TABLE wf_module_manger (
    module_id  int,
    wf_team_id int
);

-- Genealogies (classification trees; OBJECT 0: documents, 1: tasks, 2: parts), their levels,
-- and the defaults each level gives to documents, tasks and parts.
CREATE TABLE genealogy (
    geno_key         int PRIMARY KEY,
    parent_geno_key  int,
    object           int,
    level_number     int,
    genealogy_string varchar(500) COLLATE ci
);

CREATE TABLE level_master (
    object       int,
    level_number int
);

CREATE TABLE dp_level_doc (
    geno_key          int,
    geno_corres       int,
    corr_source       int,
    work_flow_team_id int
);

CREATE TABLE dp_level_task (
    geno_key          int,
    work_flow_team_id int,
    def_doc_geno_key  int,
    doc_no_req_sche   int,
    is_document_task  int
);

CREATE TABLE dp_level_part (
    geno_key int
);

-- Areas, systems and structures of a project, with the part groups that describe systems.
-- ORDER_AREA.ORD_AREA_ID is what tasks keep in AREACODE_ID.
CREATE TABLE order_area (
    ord_area_id          int PRIMARY KEY,
    order_id             int,
    areacode_id          int,
    area_code            varchar(50) COLLATE ci,
    area_description     varchar(300) COLLATE ci,
    filter_task_res_area int
);

CREATE TABLE order_areacodes (
    areacode_id int,
    order_id    int,
    area_code   varchar(50) COLLATE ci
);

CREATE TABLE order_system (
    ord_sys_id             int PRIMARY KEY,
    order_id               int,
    part_id                int,
    system_code            varchar(16) COLLATE ci,
    description            varchar(400) COLLATE ci,
    filter_task_res_system int
);

CREATE TABLE order_structure (
    structure_id int,
    order_id     int,
    group_code   varchar(16) COLLATE ci
);

CREATE TABLE part_group_mstr (
    group_code varchar(16) COLLATE ci,
    group_desc varchar(400) COLLATE ci
);

-- Users, user groups, and the users and groups of a project with their rights on the WBS.
CREATE TABLE user_mstr (
    login_name       varchar(100) COLLATE ci,
    user_name        varchar(250) COLLATE ci,
    userdisabled     int,
    wbs_loading_time int
);

CREATE TABLE user_group_mstr (
    group_code int,
    group_desc varchar(250) COLLATE ci
);

CREATE TABLE users_in_group (
    login_name varchar(100) COLLATE ci,
    group_code int
);

CREATE TABLE order_res_group (
    order_id      int,
    login_name    varchar(100) COLLATE ci,
    user_group_id int
);

CREATE TABLE order_resources (
    order_id       int,
    login_name     varchar(100) COLLATE ci,
    edit_wbs       int,
    wbs_permission int
);

CREATE TABLE order_res (
    order_id       int,
    login_name     varchar(100) COLLATE ci,
    wbs_permission int
);

-- Document masters: origins (customer, vendor, other unit, discipline codes and the origin
-- list), origin types, sheet sizes, approval requirement codes, approval status codes and
-- revision series.
CREATE TABLE customer_mstr (
    customer_code varchar(50) COLLATE ci,
    name          varchar(250) COLLATE ci
);

CREATE TABLE vendor_hdr_mst (
    vendor_code varchar(50) COLLATE ci,
    vendor_name varchar(250) COLLATE ci
);

CREATE TABLE othunit_hdr_mstr (
    other_unit_code varchar(50) COLLATE ci,
    other_unit_name varchar(250) COLLATE ci
);

CREATE TABLE discipline_mstr (
    displn_code varchar(50) COLLATE ci,
    displn_name varchar(250) COLLATE ci
);

-- ORIGIN is the origin-type code compared with WBS_DETAILS.DOC_ORGIN_CODE
-- (frmImportWizard.BulkUpdateTaskValidations.cs:78).
CREATE TABLE origin (
    origin      varchar(50) COLLATE ci,
    origin_code varchar(50) COLLATE ci,
    origin_name varchar(250) COLLATE ci,
    origin_type varchar(64) COLLATE ci
);

CREATE TABLE doc_org_mstr (
    code  varchar(50) COLLATE ci,
    descr varchar(64) COLLATE ci
);

CREATE TABLE doc_size_mstr (
    sht_size int,
    sht_desc varchar(50) COLLATE ci
);

CREATE TABLE doc_apr_req_codes_mstr (
    apr_req_code varchar(16) COLLATE ci,
    apr_req_desc varchar(250) COLLATE ci
);

CREATE TABLE customer_appr_map (
    customer_code varchar(50) COLLATE ci,
    app_stat_code varchar(16) COLLATE ci
);

CREATE TABLE order_app_status_codes (
    order_id      int,
    app_stat_code varchar(16) COLLATE ci
);

CREATE TABLE rev_series_hdr_mst (
    rev_series_id int,
    descr         varchar(250) COLLATE ci
);

CREATE TABLE rev_series_dtl_mstr (
    rev_series_id   int,
    internal_rev_no int,
    external_rev_no varchar(50) COLLATE ci
);

-- Settings: the revision series of documents and whether budgets count as weightage.
CREATE TABLE config_doc (
    rev_series_id int
);

CREATE TABLE config_wbs (
    set_bud_as_weightage int
);

-- Task characteristic groups and units of measure.
CREATE TABLE wbs_task_char_group (
    task_char_group_id int,
    task_char_group    varchar(100) COLLATE ci
);

CREATE TABLE uom_mstr (
    uom_code varchar(50) COLLATE ci,
    uom      varchar(50) COLLATE ci
);

-- Custom properties: the characteristics (CHAR_ID, stored in column FIELD_NAME of
-- CUSTOM_OBJECT_CHAR_DETAILS_<TABLE_ID>), the classes that hold them, the classes given to a
-- genealogy (OBJ_TYPE 1: task, OBJ_TYPE_ID: its GENO_KEY), the column of each characteristic
-- per object type, and the lists of values (with the projects a value is limited to).
CREATE TABLE custom_char_mstr (
    char_id       int PRIMARY KEY,
    char_name     varchar(250) COLLATE ci,
    field_name    varchar(128) COLLATE ci,
    table_id      int,
    data_type     int,
    field_size    int,
    decimal_size  int,
    is_mandatory  int,
    lov_type      int,
    default_value varchar(250) COLLATE ci
);

CREATE TABLE custom_class_char_mstr (
    class_id     int,
    char_id      int,
    is_mandatory int,
    is_obsolete  int
);

CREATE TABLE custom_obj_type_class_link (
    class_id          int,
    obj_type          int,
    obj_type_id       int,
    field_object_type int
);

CREATE TABLE custom_object_type_char_link (
    char_id     int,
    object_type int,
    field_name  varchar(128) COLLATE ci
);

CREATE TABLE custom_lov_mstr (
    lov_id      int PRIMARY KEY,
    char_id     int,
    class_id    int,
    lov_value   varchar(250) COLLATE ci,
    lov_display varchar(250) COLLATE ci
);

CREATE TABLE custom_project_lov (
    lov_id   int,
    order_id int
);

-- The list values chosen for an object's custom properties (Custom.SaveCustomLovInObjects).
CREATE TABLE custom_lov_in_objects (
    object        int,
    object_id     int,
    object_rev_no int,
    char_id       int,
    lov_id        int
);

-- Values of custom properties (OBJECT 1: task). The property columns, named by
-- CUSTOM_CHAR_MSTR.FIELD_NAME, are added by whoever defines a property, and so are the tables
-- CUSTOM_OBJECT_CHAR_DETAILS_2 .. _n (n = MAX(CUSTOM_CHAR_MSTR.TABLE_ID)) and
-- CUSTOM_TASK_CHAR_DETAILS1 .. n (frmExportToWBS.CustomPropertiesAndLinks.cs:99); only the fixed columns of _1 and of
-- CUSTOM_TASK_CHAR_DETAILS are created here.
CREATE TABLE custom_object_char_details_1 (
    object        int,
    object_id     int,
    object_rev_no int,
    PRIMARY KEY (object, object_id, object_rev_no)
);

CREATE TABLE custom_task_char_details (
    object_type   int,
    object_id     int,
    object_rev_no int
);

-- Saved column layouts of Excel files for the bulk import and for task sequencing, the bulk
-- import runs, and the MS Project files linked to tasks. LINK_ID is MAX+1 computed by the
-- program.
CREATE TABLE wbs_import_link_hdr (
    link_id       int PRIMARY KEY,
    link_name     varchar(250) COLLATE ci,
    doc_start_col int,
    created_by    varchar(100) COLLATE ci,
    created_on    timestamp
);

CREATE TABLE wbs_import_link_dtl (
    link_id      int,
    wrench_field varchar(128) COLLATE ci,
    excel_column int,
    type         int
);

CREATE TABLE task_seq_link_hdr (
    link_name varchar(250) COLLATE ci
);

CREATE TABLE task_seq_link_det (
    link_id      int,
    wrench_field varchar(128) COLLATE ci,
    excel_col    int
);

CREATE TABLE wbs_import_hdr (
    import_id  int,
    file_id    int,
    wbs_id     int,
    status     int,
    created_by varchar(100) COLLATE ci
);

CREATE TABLE wxx_msp_project_links (
    external_applink_id int,
    mpp_file_name       varchar(500) COLLATE ci,
    -- where the uploaded file was stored and its upload's number (cDocument.ManageFile,
    -- frmImportWizard.SubtaskImport.cs:303-324)
    file_path           varchar(500) COLLATE ci,
    upload_doc_id       int
);

-- Settings each user keeps (the batch size of a bulk import or update, what to do with an
-- exported file), by kind, item and code (cUtilities.CreateCache / GetCacheDetails,
-- frmImportWizard.ProcessImportResult.cs:613-633, frmImportWizard.ExportPageEvents.cs:284-290).
CREATE TABLE user_cache (
    login_name      varchar(100) COLLATE ci NOT NULL,
    cache_type      int NOT NULL,
    cache_item_type int NOT NULL,
    cache_code      varchar(100) COLLATE ci NOT NULL DEFAULT '',
    cache_value     varchar(250) COLLATE ci,
    PRIMARY KEY (login_name, cache_type, cache_item_type, cache_code)
);

-- Working hours of a project's days: a row without a date is its usual day, a row with a
-- date that day's own hours (cUtilities.GetCalendarDetailsOfTheDay, frmImportWizard.ExportPageEvents.cs:366-430).
CREATE TABLE order_calendar (
    order_id      int NOT NULL,
    calendar_date date,
    start_time    time,
    end_time      time
);

-- Staging tables, one set of rows per login session (LOGIN_ID: the session number, compared
-- with the session's number as text, N'<id>', and with -999, which has none, WBSTools.BulkDatasets.cs:94,163).
-- WBS_BULK_UPDATE_TASKIDS: the task ids of a sheet being updated, under the session or the WBS
-- (two bulk copies, frmImportWizard.FetchWbsFromExcel.cs:120-139 and frmExportToWBS.FetchAndLookups.cs:207-221).
CREATE TABLE wbs_bulk_update_taskids (
    task_id  int,
    wbs_id   int,
    login_id int
);

-- TEMP_IMPORT_TASK: the task rows of an Excel bulk import, checked and completed by SQL
-- (WBSTools.BulkImportValidations, WBSTools.BulkValidations.cs). The sheet's rows are merged into the table's
-- own columns (CreateDatasetForBulkImport, WBSTools.BulkDatasets.cs:133-172: SELECT * ... WHERE
-- LOGIN_ID=-999), bulk-copied, completed and read back with SELECT *, and ValidateTasks
-- (frmImportWizard.ResultPagesAndTaskValidation.cs:917) reads the columns it merges into the wizard's rows. So it holds
-- the sheet fields the checks read, under the sheet's names without "\W", and the ids they fill
-- in. The rows are staged before the wizard cuts texts to their lengths
-- (frmImportWizard.ProcessImportResult.cs:84-597), so the texts are wide; the numbers are unbounded for the same
-- reason: the checks report out-of-range values instead of failing the copy.
CREATE TABLE temp_import_task (
    login_id                    int,
    login_name                  varchar(100) COLLATE ci,
    wbs_id                      int,
    project_id                  int,
    sl_no                       int,
    parent_task_slno            int,
    is_error                    varchar(4000) COLLATE ci,
    is_warning                  varchar(4000) COLLATE ci,
    task_status                 varchar(4000) COLLATE ci,
    task_status_internal        varchar(16) COLLATE ci,
    task_genealogy              varchar(4000) COLLATE ci,
    geno_key                    int,
    is_documenttask             varchar(4000) COLLATE ci,
    document_genealogy          varchar(4000) COLLATE ci,
    doc_geno_key                int,
    part_genealogy              varchar(4000) COLLATE ci,
    part_geno_key               int,
    wf_team_name                varchar(4000) COLLATE ci,
    wf_team_id                  int,
    doc_wf_team_name            varchar(4000) COLLATE ci,
    doc_wf_team_id              int,
    part_group_code             varchar(4000) COLLATE ci,
    structure_id                int,
    area_code                   varchar(4000) COLLATE ci,
    areacode_id                 int,
    rule_set_name               varchar(4000) COLLATE ci,
    rule_set_id                 int,
    apr_req_code                varchar(4000) COLLATE ci,
    client_doc_no               varchar(4000) COLLATE ci,
    vendor_doc_no               varchar(4000) COLLATE ci,
    cust_weightage              numeric,
    contribution_to_project     numeric,
    uom_string                  varchar(4000) COLLATE ci,
    uom                         varchar(4000) COLLATE ci,
    contribution_towards_string varchar(4000) COLLATE ci,
    contribution_towards        int,
    progress_value_type_string  varchar(4000) COLLATE ci,
    progress_value_type         int
);

-- TEMP_UPDATE_TASKS: the sheet rows of a bulk update, checked and completed by SQL
-- (WBSTools.BulkValidations.cs:1140-1610). Its columns are what survives the round trip: the sheet is merged
-- into the table's own columns (WBSTools.BulkDatasets.cs:94-113), bulk-copied, read back with SELECT *
-- and passed on (frmImportWizard.ValidateMapping.cs:376-407, BulkUpdateTaskToNucleus in
-- frmImportWizard.BulkUpdateTaskToNucleus.cs), so it holds the sheet fields those steps read, under the sheet's
-- names, plus the ids the SQL fills in.
-- Dates are datetime, as the sheet text is parsed into them (WBSTools.BulkDatasets.cs:107-113, "SqlDateTime
-- overflow" WBSTools.BulkValidations.cs:1256). TASK_NAME, TASK_CODE and REMARKS are wider than in
-- WBS_DETAILS: the SQL cuts longer values (WBSTools.BulkValidations.cs:1423-1436).
-- TASK_ID is float: the sheet's identifier column is a Double and is merged with the re-read
-- rows keyed on TASK_ID (frmImportWizard.ValidateMapping.cs:147,401-407; also frmImportWizard.ModifyWbsBulkCopy.cs:140-145 and
-- TASK_ID FLOAT in WBSTools.BulkDatasets.cs:230). Needs from the stand-in: ISNUMERIC(float)
-- (WBSTools.BulkValidations.cs:1346) and float = '' / <> '' (WBSTools.BulkValidations.cs:1310, 1350), which SQL Server
-- evaluates with '' as 0. Joins to WBS_DETAILS.TASK_ID (int) work as they are.
-- IS_MILESTONE and IS_CUST_SCH arrive as 'YES' / 'NO' and are set to 1 / 0 (WBSTools.BulkValidations.cs:1356-
-- 1389), [Task Priority] as a name and is set to -1..2 (WBSTools.BulkValidations.cs:1367-1370), [Genealogy
-- Identifier] and DOC_GENO_KEY as text (WBSTools.BulkDatasets.cs:81-89); TASK_GENO_KEY and [Document
-- Genealogy] hold genealogy strings.
CREATE TABLE temp_update_tasks (
    login_id                      int,
    task_id                       double precision,
    wbs_id                        int,
    order_id                      int,
    slno                          int,
    parent_id                     int,
    parent_wbs_code               varchar(100) COLLATE ci,
    wbs_code                      varchar(100) COLLATE ci,
    task_name                     varchar(4000) COLLATE ci,
    task_code                     varchar(4000) COLLATE ci,
    remarks                       varchar(4000) COLLATE ci,
    "task revision number"        int,
    "task level number"           varchar(50) COLLATE ci,
    "task priority"               varchar(50) COLLATE ci,
    task_geno_key                 varchar(500) COLLATE ci,
    "genealogy identifier"        varchar(50) COLLATE ci,
    "document genealogy"          varchar(500) COLLATE ci,
    doc_geno_key                  varchar(50) COLLATE ci,
    "ruleset name"                varchar(128) COLLATE ci,
    "approval requirement code"   varchar(16) COLLATE ci,
    "origin type"                 varchar(64) COLLATE ci,
    "origin name"                 varchar(300) COLLATE ci,
    doc_no                        varchar(100) COLLATE ci,
    sheet_no                      varchar(16) COLLATE ci,
    vendor_doc_no                 varchar(100) COLLATE ci,
    client_doc_no                 varchar(100) COLLATE ci,
    doc_created_on                timestamp,
    system_code                   varchar(16) COLLATE ci,
    system_desc                   varchar(400) COLLATE ci,
    structure_id                  int,
    wf_team_name                  varchar(100) COLLATE ci,
    wf_team_id                    int,
    area_code                     varchar(50) COLLATE ci,
    area_desc                     varchar(300) COLLATE ci,
    areacode_id                   int,
    is_milestone                  varchar(10) COLLATE ci,
    is_cust_sch                   varchar(10) COLLATE ci,
    sch_start_date                timestamp,
    sch_finish_date               timestamp,
    plan_start_date               timestamp,
    plan_finish_date              timestamp,
    "actual start"                timestamp,
    "actual finish"               timestamp,
    "internal start"              timestamp,
    "internal finish"             timestamp,
    intrsdate                     timestamp,
    intrfdate                     timestamp,
    "constraint start"            timestamp,
    "constraint finish"           timestamp,
    early_start_date              timestamp,
    early_finish_date             timestamp,
    early_percent                 numeric(18,4),
    late_start_date               timestamp,
    late_finish_date              timestamp,
    late_percent                  numeric(18,4),
    "percentage completed"        numeric(18,4),
    contribution_to_project       numeric(18,4),
    cust_weightage                numeric(18,4),
    set_bud_as_weightage          int,
    b_dur                         int,
    budgeted_duration             numeric(18,4),
    budgeted_quantity             numeric(18,4),
    forecast_duration             numeric(18,4),
    forecast_cost                 numeric(18,4),
    forecast_quantity             numeric(18,4),
    actual_cost                   numeric(18,4),
    actual_quantity               numeric(18,4),
    as_built_quantity             numeric(18,4),
    weightage                     numeric(18,4),
    conversion_factor             numeric(18,4),
    progress_value_type           int,
    progress_value_type_string    varchar(50) COLLATE ci,
    contribution_towards          int,
    contribution_towards_string   varchar(50) COLLATE ci,
    beta_distribution_type        int,
    beta_distribution_type_string varchar(50) COLLATE ci,
    beta_interval                 int,
    beta_interval_string          varchar(50) COLLATE ci,
    alpha_value                   numeric(18,4),
    beta_value                    numeric(18,4),
    uom                           varchar(50) COLLATE ci,
    uom_string                    varchar(50) COLLATE ci,
    planning_mode                 int,
    edit_actual                   int,
    "privileged task resources"   varchar(4000) COLLATE ci,
    "resource names"              varchar(4000) COLLATE ci,
    ewi                           varchar(4000) COLLATE ci,
    to_drop                       int,
    last_edited_by                varchar(100) COLLATE ci,
    last_edited_on                timestamp
);

-- GET_CHILD_TASK_IDS(task): the task's descendants at every level, not the task itself (the
-- caller marks that one already, frmImportWizard.ColumnMappingAndSelection.cs:417,553), and only tasks that are not
-- deleted, as SELECT_WBS lists no deleted task and the caller looks every id up in that list
-- (frmImportWizard.ColumnMappingAndSelection.cs:452-455,584-587).
CREATE FUNCTION get_child_task_ids(p_task_id int)
RETURNS TABLE (task_id int)
LANGUAGE sql STABLE
AS $$
    WITH RECURSIVE tree AS (
        SELECT d.task_id, d.is_deleted
        FROM wbs_details d
        WHERE d.parent_id = p_task_id
        UNION
        SELECT d.task_id, d.is_deleted
        FROM wbs_details d
        JOIN tree t ON d.parent_id = t.task_id
    )
    SELECT tree.task_id FROM tree WHERE coalesce(tree.is_deleted, 0) = 0
$$;

-- UPDATE_PARENT_TASK_DETAILS(wbs, flag): after the tasks of a WBS were written, rolls the
-- children's details up to their parents, as the module does itself in memory
-- (UpdateParentTaskDetails, frmImportWizard.Designer.cs:161-290): a task with children is a
-- summary (IS_SUMMARY 1, others 0); summaries are done from the deepest up. For a summary not
-- completed (STATUS 4) the schedule and internal dates span the children's. Where children
-- carry CUST_WEIGHTAGE, the percentage is their average weighted by it: below 100 it is taken
-- with a status from the children (all issued (3), or any at 2 or more: 2; else their lowest),
-- at 100 the summary is completed (100, STATUS 4). The actual start is the children's first,
-- the actual finish their last when the summary is completed, empty otherwise. Deleted tasks
-- take no part. The flag (0 from every caller) is not used.
CREATE PROCEDURE update_parent_task_details(p_wbs_id int, p_flag int)
LANGUAGE plpgsql
AS $$
DECLARE
    r          record;
    v_status   int;
    v_children int;
    v_issued   int;
    v_started  int;
    v_lowest   int;
    v_weight   numeric;
    v_weighted numeric;
    v_percent  numeric;
BEGIN
    UPDATE wbs_details p
    SET is_summary = CASE WHEN EXISTS (SELECT 1 FROM wbs_details c
                                       WHERE c.parent_id = p.task_id
                                         AND coalesce(c.is_deleted, 0) = 0) THEN 1 ELSE 0 END
    WHERE p.wbs_id = p_wbs_id AND coalesce(p.is_deleted, 0) = 0;

    FOR r IN
        WITH RECURSIVE depth AS (
            SELECT d.task_id, 1 AS lvl
            FROM wbs_details d
            WHERE d.wbs_id = p_wbs_id AND coalesce(d.is_deleted, 0) = 0
              AND (d.parent_id IS NULL
                   OR NOT EXISTS (SELECT 1 FROM wbs_details x
                                  WHERE x.task_id = d.parent_id AND x.wbs_id = p_wbs_id
                                    AND coalesce(x.is_deleted, 0) = 0))
            UNION ALL
            SELECT d.task_id, depth.lvl + 1
            FROM wbs_details d
            JOIN depth ON d.parent_id = depth.task_id
            WHERE d.wbs_id = p_wbs_id AND coalesce(d.is_deleted, 0) = 0 AND depth.lvl < 100
        )
        SELECT depth.task_id, max(depth.lvl) AS lvl
        FROM depth
        JOIN wbs_details s ON s.task_id = depth.task_id AND s.is_summary = 1
        GROUP BY depth.task_id
        ORDER BY max(depth.lvl) DESC, depth.task_id
    LOOP
        SELECT s.status INTO v_status FROM wbs_details s WHERE s.task_id = r.task_id;

        IF coalesce(v_status, 0) <> 4 THEN
            UPDATE wbs_details s
            SET sch_start_date   = c.sch_start,
                sch_finish_date  = c.sch_finish,
                intr_start_date  = c.intr_start,
                intr_finish_date = c.intr_finish
            FROM (SELECT min(ch.sch_start_date) AS sch_start,
                         max(ch.sch_finish_date) AS sch_finish,
                         min(ch.intr_start_date) AS intr_start,
                         max(ch.intr_finish_date) AS intr_finish
                  FROM wbs_details ch
                  WHERE ch.parent_id = r.task_id AND coalesce(ch.is_deleted, 0) = 0) c
            WHERE s.task_id = r.task_id;
        END IF;

        SELECT count(*),
               count(*) FILTER (WHERE ch.status = 3),
               count(*) FILTER (WHERE ch.status >= 2),
               min(ch.status),
               sum(ch.cust_weightage) FILTER (WHERE ch.percent_completed IS NOT NULL
                                                AND ch.cust_weightage IS NOT NULL),
               sum(ch.percent_completed * ch.cust_weightage)
        INTO v_children, v_issued, v_started, v_lowest, v_weight, v_weighted
        FROM wbs_details ch
        WHERE ch.parent_id = r.task_id AND coalesce(ch.is_deleted, 0) = 0;

        IF v_weight > 0 THEN
            v_percent := v_weighted / v_weight;
            IF v_percent < 100 THEN
                UPDATE wbs_details s
                SET percent_completed = v_percent,
                    status = CASE WHEN v_issued = v_children OR v_started > 0 THEN 2
                                  ELSE coalesce(v_lowest, 0) END
                WHERE s.task_id = r.task_id;
            ELSIF v_percent = 100 THEN
                UPDATE wbs_details s
                SET percent_completed = 100, status = 4
                WHERE s.task_id = r.task_id;
            END IF;
        END IF;

        UPDATE wbs_details s
        SET act_start_date  = c.act_start,
            act_finish_date = CASE WHEN coalesce(s.status, 0) = 4 THEN c.act_finish END
        FROM (SELECT min(ch.act_start_date) AS act_start, max(ch.act_finish_date) AS act_finish
              FROM wbs_details ch
              WHERE ch.parent_id = r.task_id AND coalesce(ch.is_deleted, 0) = 0) c
        WHERE s.task_id = r.task_id;
    END LOOP;
END
$$;

-- GET_CUSTOM_CHAR_DETAILS(genealogy, object, login): the custom properties the classes of a
-- genealogy give to an object type (1: task), with the columns the callers read
-- (frmImportWizard.TaskHelpers.cs:140-171, frmExportToWBS.CustomPropertiesAndLinks.cs:596-690, frmExportToWBS.ModifyWbs.cs:923-1047,
-- frmExportToWBS.GetNullDataFromDB.cs:1360-1415, frmImportWizard.GetNullDataFromDBMSP.cs:1248-1296, frmImportWizard.ImportData.cs:59-200):
-- built like the module's own property query (frmExportToWBS.CustomPropertiesAndLinks.cs:135). IS_MANDATORY is the
-- class's flag, else the property's. The login is not used.
CREATE FUNCTION get_custom_char_details(p_geno_key int, p_object int, p_login varchar)
RETURNS TABLE (obj_type_id int, class_id int, char_id int, char_name varchar, field_name varchar,
               table_id int, data_type int, lov_type int, is_mandatory int, is_obsolete int)
LANGUAGE sql STABLE
AS $$
    SELECT DISTINCT cl.obj_type_id, cl.class_id, cm.char_id, cm.char_name, cot.field_name,
           cm.table_id, cm.data_type, cm.lov_type, coalesce(clc.is_mandatory, cm.is_mandatory),
           clc.is_obsolete
    FROM custom_obj_type_class_link cl
    JOIN custom_class_char_mstr clc ON clc.class_id = cl.class_id
    JOIN custom_char_mstr cm ON cm.char_id = clc.char_id
    JOIN custom_object_type_char_link cot ON cot.char_id = cm.char_id
                                         AND cot.object_type = cl.field_object_type
    WHERE cl.obj_type = p_object
      AND cl.obj_type_id = p_geno_key
      AND cm.field_name IS NOT NULL
    ORDER BY cm.char_name
$$;

-- SELECT_WBS(wbs, login, ..., task security, ...): the tasks of a WBS for the wizard's task
-- trees, one row per task in SLNO order, deleted tasks left out, with the columns the trees
-- show (frmImportWizard.InitializeComponent.cs:923-1131) and CAN_VIEW (frmImportWizard.ExportTaskSelection.cs:460-528,
-- frmImportWizard.ColumnMappingAndSelection.cs:471). CAN_VIEW is 1, except with task security on (not 0) for a task
-- that has privileged users (WBS_TASK_USERS) among whom the login is not (compared without case,
-- as on SQL Server): 0. The 3rd, 4th and 6th to 9th arguments ('', '', 0, '', 0, 0 from the
-- only caller, frmImportWizard.ExportTaskSelection.cs:469) are not used.
CREATE FUNCTION select_wbs(p_wbs_id int, p_login varchar, p3 varchar, p4 varchar,
                           p_task_security int, p6 int, p7 varchar, p8 int, p9 int)
RETURNS TABLE (task_id int, parent_id int, slno int, wbs_id int, task_name varchar,
               task_code varchar, task_revno int, is_summary int,
               sch_start_date timestamp, sch_finish_date timestamp,
               act_start_date timestamp, act_finish_date timestamp,
               percent_completed numeric, budgeted_duration numeric,
               genealogy_string varchar, doc_no varchar, doc_geno_key int,
               doc_genealogy_string varchar, group_desc varchar, area_description varchar,
               can_view int)
LANGUAGE sql STABLE
AS $$
    SELECT d.task_id, d.parent_id, d.slno, d.wbs_id, d.task_name, d.task_code, d.task_revno,
           d.is_summary, d.sch_start_date, d.sch_finish_date, d.act_start_date, d.act_finish_date,
           d.percent_completed, d.budgeted_duration,
           g.genealogy_string, d.doc_no, d.doc_geno_key, dg.genealogy_string,
           (SELECT max(pg.group_desc)
            FROM order_system os
            JOIN part_group_mstr pg ON pg.group_code = os.system_code
            WHERE os.ord_sys_id = d.structure_id),
           oa.area_description,
           CASE WHEN coalesce(p_task_security, 0) <> 0
                 AND EXISTS (SELECT 1 FROM wbs_task_users u WHERE u.task_id = d.task_id)
                 AND NOT EXISTS (SELECT 1 FROM wbs_task_users u
                                 WHERE u.task_id = d.task_id
                                   AND lower(u.login_name) = lower(p_login))
                THEN 0 ELSE 1 END
    FROM wbs_details d
    LEFT JOIN genealogy g ON g.geno_key = d.geno_key
    LEFT JOIN genealogy dg ON dg.geno_key = d.doc_geno_key
    LEFT JOIN order_area oa ON oa.ord_area_id = d.areacode_id
    WHERE d.wbs_id = p_wbs_id
      AND coalesce(d.is_deleted, 0) = 0
    ORDER BY d.slno, d.task_id
$$;

-- Original spelling of the column names above that SQL Server had in mixed case or with blanks,
-- for results of SELECT *.
INSERT INTO sys.spellings (name) VALUES
    ('Task Revision Number'),
    ('Task Level Number'),
    ('Task Priority'),
    ('Genealogy Identifier'),
    ('Document Genealogy'),
    ('RuleSet Name'),
    ('Approval Requirement Code'),
    ('Origin Type'),
    ('Origin Name'),
    ('Actual Start'),
    ('Actual Finish'),
    ('Internal Start'),
    ('Internal Finish'),
    ('Constraint Start'),
    ('Constraint Finish'),
    ('Percentage Completed');
