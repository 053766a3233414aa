-- The SQLite tables that the Dal classes read and write. Deleting a line, workstation or model
-- removes what hangs off it once a connection has run PRAGMA foreign_keys=ON, as the Dal's deletes do.
CREATE TABLE tb_ProductLine (
    Id         TEXT PRIMARY KEY,
    Name       TEXT NOT NULL,
    CreateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE tb_WorkStation (
    id         TEXT PRIMARY KEY,
    Name       TEXT NOT NULL,
    CreateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE tb_Productline_WorkStation (
    Line_ID    TEXT NOT NULL REFERENCES tb_ProductLine (Id) ON DELETE CASCADE,
    Station_ID TEXT NOT NULL REFERENCES tb_WorkStation (id) ON DELETE CASCADE,
    CreateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (Line_ID, Station_ID)
);

CREATE TABLE tb_ProductModel (
    ID          TEXT PRIMARY KEY,
    ProductName TEXT NOT NULL,
    CreateTime  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE tb_Workstation_ProductModel (
    Station_ID TEXT NOT NULL REFERENCES tb_WorkStation (id) ON DELETE CASCADE,
    Model_ID   TEXT NOT NULL REFERENCES tb_ProductModel (ID) ON DELETE CASCADE,
    CreateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (Station_ID, Model_ID)
);

CREATE TABLE tb_ParameterCommon (
    ID             TEXT PRIMARY KEY,
    Line_ID        TEXT NOT NULL REFERENCES tb_ProductLine (Id) ON DELETE CASCADE,
    WorkStation_ID TEXT NOT NULL REFERENCES tb_WorkStation (id) ON DELETE CASCADE,
    name           TEXT,
    value          TEXT,
    describe       TEXT,
    unit           TEXT,
    source         TEXT,
    rolename       TEXT,
    ParmType       TEXT,
    CreateTime     DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeTime     DATETIME
);

CREATE TABLE tb_Product_Parameter (
    parm_ID             TEXT PRIMARY KEY,
    Line_ID             TEXT NOT NULL REFERENCES tb_ProductLine (Id) ON DELETE CASCADE,
    WorkStation_ID      TEXT NOT NULL REFERENCES tb_WorkStation (id) ON DELETE CASCADE,
    ProductModelName_ID TEXT NOT NULL REFERENCES tb_ProductModel (ID) ON DELETE CASCADE,
    name                TEXT,
    value               TEXT,
    describe            TEXT,
    unit                TEXT,
    source              TEXT,
    rolename            TEXT,
    ParmType            TEXT,
    IndexNo             INTEGER NOT NULL DEFAULT 0,
    LevelNo             INTEGER NOT NULL DEFAULT 0,
    CreateTime          DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeTime          DATETIME
);

CREATE TABLE tb_TestItem (
    ID                  TEXT PRIMARY KEY,
    Line_ID             TEXT NOT NULL REFERENCES tb_ProductLine (Id) ON DELETE CASCADE,
    WorkStation_ID      TEXT NOT NULL REFERENCES tb_WorkStation (id) ON DELETE CASCADE,
    ProductModelname_ID TEXT NOT NULL REFERENCES tb_ProductModel (ID) ON DELETE CASCADE,
    name                TEXT,
    StrValue            TEXT,
    LimitDn             REAL NOT NULL DEFAULT 0,
    LimitUp             REAL NOT NULL DEFAULT 0,
    Enable              INTEGER NOT NULL DEFAULT 1,
    Offset              REAL NOT NULL DEFAULT 0,
    describe            TEXT,
    source              TEXT,
    rolename            TEXT,
    ParmType            TEXT,
    CreateTime          DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeTime          DATETIME
);
