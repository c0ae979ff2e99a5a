-- Каталог типовых конструкций дорожных одежд и материалов (ОДН 218.046-01).
-- Сборка базы: sqlite3 source.db < source.sql
-- Толщины слоев в см; суммарное число приложений нагрузки (nott, ndo) в млн; модули в МПа;
-- плотность ro в кг/м3. Коды mat: до 1000 монолитные (асфальтобетон; 1 пористый, 2 плотный
-- марки I, 3 марки II), 1001..1005 основания (органическое вяжущее, цемент, шлак, щебень,
-- гравий). Песчаный дополнительный слой основания (код 2000) в каталог не входит: его добавляет
-- программа на вкладке расчета.

PRAGMA foreign_keys = OFF;
BEGIN;

DROP TABLE IF EXISTS layroles;
DROP TABLE IF EXISTS l_materials;
DROP TABLE IF EXISTS c_materials;
DROP TABLE IF EXISTS spr_mat_nazv;
DROP TABLE IF EXISTS lmat_cmat;
DROP TABLE IF EXISTS catalogm;
DROP TABLE IF EXISTS pack_layersm;
DROP TABLE IF EXISTS p_l_m;
DROP TABLE IF EXISTS catn;

CREATE TABLE layroles (idlr INTEGER PRIMARY KEY, lr TEXT NOT NULL);
CREATE TABLE l_materials (idm INTEGER PRIMARY KEY, shortname TEXT NOT NULL, fnm TEXT NOT NULL);
CREATE TABLE c_materials (idm INTEGER PRIMARY KEY, nm TEXT NOT NULL, mat INTEGER NOT NULL,
    e10 REAL, e20 REAL, e30 REAL, e40 REAL, e50 REAL, ei REAL, m REAL, a2 REAL, a34 REAL,
    r0 REAL, ro REAL, nu REAL);
CREATE TABLE spr_mat_nazv (idm INTEGER PRIMARY KEY, ima TEXT NOT NULL);
CREATE TABLE lmat_cmat (idml INTEGER NOT NULL, idmc INTEGER NOT NULL, PRIMARY KEY (idml, idmc));
CREATE TABLE catalogm (id INTEGER PRIMARY KEY, nm TEXT NOT NULL, dkz INTEGER NOT NULL,
    kat INTEGER NOT NULL, un TEXT NOT NULL, nott INTEGER NOT NULL, ndo INTEGER NOT NULL);
CREATE TABLE pack_layersm (id INTEGER NOT NULL, nl INTEGER NOT NULL, nazn INTEGER NOT NULL,
    h1 INTEGER NOT NULL, h2 INTEGER NOT NULL, PRIMARY KEY (id, nl));
CREATE TABLE p_l_m (id INTEGER NOT NULL, nl INTEGER NOT NULL, ml INTEGER NOT NULL, PRIMARY KEY (id, nl, ml));
CREATE TABLE catn (id INTEGER NOT NULL, nm TEXT NOT NULL, nl INTEGER NOT NULL, lr TEXT NOT NULL,
    h1 INTEGER NOT NULL, h2 INTEGER NOT NULL, ndo INTEGER NOT NULL, nott INTEGER NOT NULL,
    m INTEGER NOT NULL, dkz INTEGER NOT NULL, kat INTEGER NOT NULL, un TEXT NOT NULL, k TEXT NOT NULL,
    PRIMARY KEY (id, nl));

-- Назначение слоя; номер слоя в конструкции совпадает с idlr (рисунок layers/layer_N.png).
INSERT INTO layroles VALUES
    (1, 'Верхний слой покрытия'),
    (2, 'Нижний слой покрытия'),
    (3, 'Верхний слой основания'),
    (4, 'Нижний слой основания');

-- Группы материалов, назначаемые слою.
INSERT INTO l_materials VALUES
    (1, 'А/б плотный', 'Асфальтобетон плотный'),
    (2, 'А/б крупнозернистый', 'Асфальтобетон плотный крупнозернистый'),
    (3, 'А/б пористый', 'Асфальтобетон пористый'),
    (4, 'Щебень', 'Щебень фракционированный'),
    (5, 'Укрепленный щебень', 'Щебень, обработанный вяжущим'),
    (6, 'Шлак', 'Шлак металлургический'),
    (7, 'Смесь', 'Щебеночно-гравийно-песчаная смесь');

-- idm, nm, mat, e10 (прогиб), e20..e50 (сдвиг по ДКЗ II..V), ei (изгиб), m, a2 (α ДКЗ II),
-- a34 (α ДКЗ III-IV), r0, ro, nu.
INSERT INTO c_materials VALUES
    (1, 'Плотный мелкозернистый тип А, Б на битуме БНД 60/90', 2, 3200, 1800, 1200, 900, 800, 4500, 5.5, 5.2, 5.9, 9.8, 2400, 0.3),
    (2, 'Плотный мелкозернистый тип Б, В на битуме БНД 90/130', 2, 2600, 1300, 900, 700, 600, 3600, 5.0, 5.9, 6.3, 10.0, 2400, 0.3),
    (3, 'Плотный крупнозернистый тип Б на битуме БНД 60/90', 2, 3200, 1800, 1200, 900, 800, 4500, 5.5, 5.2, 5.9, 9.8, 2400, 0.3),
    (4, 'Пористый крупнозернистый на битуме БНД 60/90', 1, 2000, 1200, 800, 600, 500, 2800, 4.3, 6.3, 6.9, 8.0, 2300, 0.3),
    (5, 'Высокопористый щебеночный на битуме БНД 60/90', 1, 2000, 1200, 800, 600, 500, 2100, 4.0, 7.6, 8.2, 5.65, 2200, 0.3),
    (11, 'Щебень фракционированный 40-80 мм с заклинкой, марка 800', 1004, 350, 350, 350, 350, 350, NULL, NULL, NULL, NULL, NULL, 2000, 0.3),
    (12, 'Щебень, обработанный вязким битумом по способу пропитки', 1001, 600, 450, 400, 350, 350, NULL, NULL, NULL, NULL, NULL, 2200, 0.3),
    (13, 'Щебеночная смесь, обработанная цементом марки 60', 1002, 600, 600, 600, 600, 600, NULL, NULL, NULL, NULL, NULL, 2200, 0.25),
    (14, 'Шлак металлургический фракционированный', 1003, 300, 300, 300, 300, 300, NULL, NULL, NULL, NULL, NULL, 1800, 0.3),
    (15, 'Щебеночно-песчаная смесь С4', 1004, 275, 275, 275, 275, 275, NULL, NULL, NULL, NULL, NULL, 2100, 0.3),
    (16, 'Гравийно-песчаная смесь С4', 1005, 220, 220, 220, 220, 220, NULL, NULL, NULL, NULL, NULL, 2000, 0.3);

INSERT INTO spr_mat_nazv VALUES
    (1, 'Горячая смесь, ГОСТ 9128'),
    (2, 'Горячая смесь, ГОСТ 9128'),
    (3, 'Горячая смесь, ГОСТ 9128'),
    (4, 'Горячая смесь, ГОСТ 9128'),
    (5, 'Горячая смесь, ГОСТ 9128'),
    (11, 'Щебень по ГОСТ 8267'),
    (12, 'Основание из черного щебня'),
    (13, 'Укрепленная смесь по ГОСТ 23558'),
    (14, 'Щебень из шлаков по ГОСТ 3344'),
    (15, 'Смесь по ГОСТ 25607'),
    (16, 'Смесь по ГОСТ 25607');

INSERT INTO lmat_cmat VALUES
    (1, 1), (1, 2), (2, 3), (3, 4), (3, 5), (4, 11), (5, 12), (5, 13), (6, 14), (7, 15), (7, 16);

-- Генераторы: ДКЗ, категория и уровень надежности (поправка к нижнему слою
-- основания), диапазоны SNp, типы конструкций и их слои с толщиной на границах диапазонов.
CREATE TEMP TABLE g_zone (dkz INTEGER);
INSERT INTO g_zone VALUES (1), (2), (3), (4), (5);

CREATE TEMP TABLE g_kat (kat INTEGER, dk INTEGER);
INSERT INTO g_kat VALUES (1, 4), (2, 2), (3, 0), (4, -2), (5, -4);

CREATE TEMP TABLE g_un (lvl INTEGER, un TEXT, du INTEGER);
INSERT INTO g_un VALUES (1, '0.98', 4), (2, '0.95', 0), (3, '0.90', -2), (4, '0.85', -3),
    (5, '0.80', -4), (6, '0.70', -6), (7, '0.60', -7), (8, '0.50', -8);

CREATE TEMP TABLE g_range (r INTEGER, nott INTEGER, ndo INTEGER);
INSERT INTO g_range VALUES (0, 0, 1), (1, 1, 3), (2, 3, 7), (3, 7, 15), (4, 15, 100);

-- k: классы по скорости (DataBase.getKlass), для которых годится конструкция в каталоге catn.
CREATE TEMP TABLE g_var (v INTEGER, nm TEXT, k TEXT);
INSERT INTO g_var VALUES
    (1, 'Асфальтобетонное покрытие на щебеночном основании', '2,3'),
    (2, 'Асфальтобетонное покрытие на основании из укрепленного щебня', '1,2,3'),
    (3, 'Асфальтобетонное покрытие на основании из щебня и шлака', '3');

-- adj: 1 нижний слой основания (поправки категории и надежности);
-- b0..b5 толщина при SNp 0, 1, 3, 7, 15, 100 млн; m группа материала в каталоге catn.
CREATE TEMP TABLE g_layer (v INTEGER, nl INTEGER, adj INTEGER, m INTEGER,
    b0 INTEGER, b1 INTEGER, b2 INTEGER, b3 INTEGER, b4 INTEGER, b5 INTEGER);
INSERT INTO g_layer VALUES
    (1, 1, 0, 1, 4, 5, 5, 5, 6, 6),
    (1, 2, 0, 2, 6, 7, 9, 11, 13, 16),
    (1, 3, 0, 4, 14, 15, 16, 18, 20, 22),
    (1, 4, 1, 7, 12, 15, 18, 20, 22, 26),
    (2, 1, 0, 1, 4, 5, 5, 5, 6, 6),
    (2, 2, 0, 3, 5, 6, 7, 8, 10, 12),
    (2, 3, 0, 5, 12, 14, 16, 18, 20, 24),
    (2, 4, 1, 4, 15, 16, 18, 20, 24, 28),
    (3, 1, 0, 1, 4, 5, 5, 5, 6, 6),
    (3, 2, 0, 3, 6, 8, 10, 12, 14, 18),
    (3, 3, 0, 4, 12, 14, 16, 18, 20, 22),
    (3, 4, 1, 6, 15, 18, 20, 22, 26, 30);

-- Группы материалов слоя в основном каталоге.
CREATE TEMP TABLE g_ml (v INTEGER, nl INTEGER, ml INTEGER);
INSERT INTO g_ml VALUES
    (1, 1, 1), (1, 2, 2), (1, 2, 3), (1, 3, 4), (1, 4, 7),
    (2, 1, 1), (2, 2, 3), (2, 3, 5), (2, 4, 4), (2, 4, 7),
    (3, 1, 1), (3, 2, 3), (3, 3, 4), (3, 4, 6), (3, 4, 7);

-- Все сочетания ДКЗ, категории, надежности, диапазона и типа; id нумерует их по порядку.
CREATE TEMP VIEW g_cons AS
SELECT ((((z.dkz - 1) * 5 + (c.kat - 1)) * 8 + (u.lvl - 1)) * 5 + r.r) * 3 + v.v AS id,
    v.v, v.nm, v.k, z.dkz, c.kat, u.un, c.dk + u.du AS d, r.r, r.nott, r.ndo
FROM g_zone AS z, g_kat AS c, g_un AS u, g_range AS r, g_var AS v;

-- Толщина слоя на нижней (h1) и верхней (h2) границе диапазона.
CREATE TEMP VIEW g_h AS
SELECT s.id, l.nl, l.m, s.v, s.nm, s.k, s.dkz, s.kat, s.un, s.nott, s.ndo,
    CASE l.adj WHEN 1 THEN max(lo + s.d, 10) ELSE lo END AS h1,
    CASE l.adj WHEN 1 THEN max(hi + s.d, 10) ELSE hi END AS h2
FROM g_cons AS s
JOIN (SELECT v, nl, adj, m,
        b0 AS lo, b1 AS hi, 0 AS r FROM g_layer
      UNION ALL SELECT v, nl, adj, m, b1, b2, 1 FROM g_layer
      UNION ALL SELECT v, nl, adj, m, b2, b3, 2 FROM g_layer
      UNION ALL SELECT v, nl, adj, m, b3, b4, 3 FROM g_layer
      UNION ALL SELECT v, nl, adj, m, b4, b5, 4 FROM g_layer) AS l
    ON l.v = s.v AND l.r = s.r;

INSERT INTO catalogm (id, nm, dkz, kat, un, nott, ndo)
SELECT id, nm, dkz, kat, un, nott, ndo FROM g_cons ORDER BY id;

INSERT INTO pack_layersm (id, nl, nazn, h1, h2)
SELECT id, nl, nl, h1, h2 FROM g_h ORDER BY id, nl;

INSERT INTO p_l_m (id, nl, ml)
SELECT s.id, g.nl, g.ml FROM g_cons AS s JOIN g_ml AS g ON g.v = s.v ORDER BY s.id, g.nl, g.ml;

INSERT INTO catn (id, nm, nl, lr, h1, h2, ndo, nott, m, dkz, kat, un, k)
SELECT h.id, h.nm, h.nl, lr.lr, h.h1, h.h2, h.ndo, h.nott, h.m, h.dkz, h.kat, h.un, h.k
FROM g_h AS h JOIN layroles AS lr ON lr.idlr = h.nl ORDER BY h.id, h.nl;

COMMIT;
