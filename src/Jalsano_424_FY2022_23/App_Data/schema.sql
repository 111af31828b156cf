-- The TDS database, as far as the Acknowledgement Number page uses it.
-- branch, deductor and ereturn_acknowledgement rows are written by the branch and deductor masters and the e-return generation.
CREATE TABLE IF NOT EXISTS branch (
    branch_id serial PRIMARY KEY,
    branch_code varchar(20) NOT NULL
);
CREATE TABLE IF NOT EXISTS deductor (
    deductor_id serial PRIMARY KEY,
    branch_id int NOT NULL REFERENCES branch,
    is_export boolean NOT NULL DEFAULT false
);
CREATE TABLE IF NOT EXISTS ereturn_acknowledgement (
    ack_id serial PRIMARY KEY,
    branch_id int NOT NULL REFERENCES branch,
    form_id int NOT NULL,
    quarter_id int NOT NULL,
    receipt_no varchar(30),
    rr_no varchar(30),
    rr_date date,
    ereturn_generated_date date,
    is_valid boolean NOT NULL DEFAULT true,
    is_uploaded boolean NOT NULL DEFAULT false
);
CREATE TABLE IF NOT EXISTS revised_acknowledgement (
    rev_ack_id serial PRIMARY KEY,
    ack_id int NOT NULL REFERENCES ereturn_acknowledgement,
    rev_rr_no varchar(30),
    rev_rr_date date,
    correction_started boolean NOT NULL DEFAULT false
);
