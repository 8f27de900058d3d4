-- The sequence and table that OracleHelper.AddImage and AddImages write to.
CREATE SEQUENCE SEQ_BlogTestID START WITH 1 INCREMENT BY 1;

CREATE TABLE BLOGTEST (
    ID NUMBER PRIMARY KEY,
    NAME VARCHAR(100),
    PICTURE BLOB
);
