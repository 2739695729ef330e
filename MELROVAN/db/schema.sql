-- Tables and columns of the farm database (Weltetra ERP) that k57851r, VCK and k51951r read (PARALELISMO.TalhoesWeltetra.cs, PARALELISMO.LegendaWeltetra.cs).
CREATE TABLE sc10t1 (cn02codemp integer, sc10cod integer, sc10areaha numeric, sc10km numeric, sc31codigo text, cn02codpro integer, sc10ativo text, sc07setor integer);
CREATE TABLE sc10t3 (cn02codemp integer, sc10cod integer, sc23codvar integer, sc10dtplan date, sc10corte integer, sc10safra integer, sc10arepla numeric);
CREATE TABLE sc23t (sc23codvar integer, sc23desvar text);
CREATE TABLE sc30t (sc30codigo text, sc30descri text);
CREATE TABLE sc31t (sc01codemp integer, sc31codigo text, sc31descri text, sc30codigo text);
CREATE TABLE sc07t (sc01codemp integer, sc07setor integer, sc07dsc text);
CREATE TABLE cn02t (cn02codemp integer, cn02codpro integer, cn02funagr text, fi15codcf integer, cn02cidade text, cn02flacla text, cn02incra text);
CREATE TABLE fi15t (fi15codcf integer, fi15nome text, fi15fonec text, fi15foner text, fi15celcf text);
