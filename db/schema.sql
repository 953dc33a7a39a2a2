-- WebBillPrinter database (PostgreSQL): the tables and views the site reads, and their seed rows.
-- Names are unquoted, so they fold to lower case, the way the site's unquoted SQL reads them.
CREATE TABLE GS (GSID serial PRIMARY KEY, NAME varchar(50) NOT NULL);                      -- 保险公司
CREATE TABLE PJ (PJID serial PRIMARY KEY, PJMB varchar(50) NOT NULL UNIQUE,                  -- 票据模板
                 GSID integer NOT NULL REFERENCES GS, CJSJ timestamp NOT NULL DEFAULT now());
CREATE TABLE DY (DYID serial PRIMARY KEY, PJID integer NOT NULL REFERENCES PJ,                -- 打印记录
                 DYSJ timestamp NOT NULL);
CREATE TABLE ZF (ZFID integer PRIMARY KEY, ZFSM varchar(10) NOT NULL);                      -- 作废状态
CREATE TABLE PER (PERID serial PRIMARY KEY, KPPZ varchar(10) NOT NULL,                       -- 打印的凭证
                  DYID integer NOT NULL REFERENCES DY, ZFID integer NOT NULL REFERENCES ZF,
                  BXDH varchar(20), ZFSJ timestamp);
CREATE TABLE QA (ID serial PRIMARY KEY, Q text NOT NULL, A text NOT NULL);                  -- 帮助问答

CREATE VIEW DEFAULT_BILLS AS
  SELECT PJ.PJID, PJ.PJMB, GS.NAME, PJ.CJSJ FROM PJ JOIN GS ON GS.GSID = PJ.GSID ORDER BY PJ.PJID;
CREATE VIEW DEFAULT_HISTORY AS
  SELECT DY.DYID, DY.DYSJ, PJ.PJMB FROM DY JOIN PJ ON PJ.PJID = DY.PJID ORDER BY DY.DYSJ DESC LIMIT 10;
CREATE VIEW HISTORY_IFRAME AS
  SELECT PJ.PJMB, GS.NAME, DY.DYSJ, DY.DYID
  FROM DY JOIN PJ ON PJ.PJID = DY.PJID JOIN GS ON GS.GSID = PJ.GSID;
CREATE VIEW HISTORY_POP AS
  SELECT PER.KPPZ, PER.BXDH, PER.ZFID, ZF.ZFSM, PER.ZFSJ, PER.DYID FROM PER JOIN ZF ON ZF.ZFID = PER.ZFID;

INSERT INTO GS (NAME) VALUES ('华东保险公司'), ('华北保险公司');
INSERT INTO PJ (PJMB, GSID, CJSJ) VALUES ('机动车保险单', 1, '2026-01-05 09:00:00'),
                                         ('货物运输保险单', 2, '2026-02-10 14:30:00');
INSERT INTO ZF (ZFID, ZFSM) VALUES (1, 'false'), (2, 'true');
INSERT INTO QA (Q, A) VALUES
  ('怎样打印票据?', '在主页选中票据模板, 点击打印链接, 在打印窗口填写凭证号和保险单号后打印。'),
  ('打印错了怎么办?', '在历史记录中选中该次打印, 点击详细, 在详细窗口将凭证逐张或按凭证号范围作废。'),
  ('怎样修改系统设置?', '在系统页修改数据库连接、错误页面和打印服务等设置, 点击保存。');
