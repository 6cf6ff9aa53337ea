-- The tables of the EMR database that the GalraNo Fax Routing Service Manager reads (MariaDB).
-- schema_info holds the schema version that NgVersion.VerifyDB compares with its own.
CREATE TABLE IF NOT EXISTS enterprises (
    enterprise_id   VARCHAR(20)  NOT NULL PRIMARY KEY,
    enterprise_name VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS practices (
    enterprise_id VARCHAR(20)  NOT NULL,
    practice_id   VARCHAR(20)  NOT NULL,
    practice_name VARCHAR(100) NOT NULL,
    PRIMARY KEY (enterprise_id, practice_id)
);

CREATE TABLE IF NOT EXISTS locations (
    location_id   VARCHAR(20)  NOT NULL PRIMARY KEY,
    location_name VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS fax_result (
    fax_result_id VARCHAR(40)  NOT NULL PRIMARY KEY,
    to_name       VARCHAR(100),
    to_company    VARCHAR(100),
    to_fax        VARCHAR(40),
    doc_type      VARCHAR(40),
    doc_id        VARCHAR(40),
    person_id     VARCHAR(40),
    fax_status    VARCHAR(40)
);

CREATE TABLE IF NOT EXISTS schema_info (
    schema_version INT NOT NULL
);

INSERT INTO schema_info (schema_version) SELECT 1 FROM DUAL WHERE NOT EXISTS (SELECT * FROM schema_info);
