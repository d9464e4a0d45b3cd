-- Repository database of the integration component, for MariaDB: tables, seed rows and the stored
-- procedures that the DAOs call (parameters named as the code passes them, without the @).
-- Columns are qualified in the procedures because a parameter shadows a column of the same name.
SET NAMES utf8mb4;

-- Types and kinds
CREATE TABLE TipoObjeto (Codigo INT AUTO_INCREMENT PRIMARY KEY, Nombre VARCHAR(30) NOT NULL UNIQUE);
CREATE TABLE TipoPropiedad (Codigo INT AUTO_INCREMENT PRIMARY KEY, Nombre VARCHAR(30) NOT NULL UNIQUE);
CREATE TABLE Tipo (Codigo INT AUTO_INCREMENT PRIMARY KEY, Nombre VARCHAR(100) NOT NULL UNIQUE,
    ExpresionRegular VARCHAR(100) NOT NULL DEFAULT '');

-- Data sources, objects, properties
CREATE TABLE OrigenDatos (Codigo INT AUTO_INCREMENT PRIMARY KEY, Nombre VARCHAR(100) NOT NULL UNIQUE,
    Descripcion VARCHAR(255), CadenaConexion VARCHAR(500));
CREATE TABLE OrigenObjeto (Codigo INT AUTO_INCREMENT PRIMARY KEY, Nombre VARCHAR(100) NOT NULL, OrigenDatos INT NULL);
CREATE TABLE Objeto (Codigo INT AUTO_INCREMENT PRIMARY KEY, Nombre VARCHAR(100) NOT NULL, Descripcion VARCHAR(255),
    OrigenObjeto INT NOT NULL, TipoObjeto INT, Padre INT NULL, Nivel INT NOT NULL DEFAULT 0);
CREATE TABLE Propiedad (Codigo INT AUTO_INCREMENT PRIMARY KEY, Nombre VARCHAR(100) NOT NULL, Descripcion VARCHAR(255),
    Objeto INT NOT NULL, Tipo INT, TipoPropiedad INT, Longitud INT NOT NULL DEFAULT 0);

-- The SAP object catalog (object name, DI API type name) and SAP's user table of correspondences
CREATE TABLE ObjetoSAP (Nombre VARCHAR(100) PRIMARY KEY, TipoDIAPI VARCHAR(100) NOT NULL);
CREATE TABLE `@HEIN_CORRESPONDENCIA` (Code VARCHAR(50) PRIMARY KEY, Name VARCHAR(100), Correspondencia VARCHAR(254));

INSERT INTO TipoObjeto (Nombre) VALUES ('Objeto'), ('TablaUsuario'), ('Tabla');
INSERT INTO TipoPropiedad (Nombre) VALUES ('Propiedad'), ('Columna'), ('CampoUsuario'), ('Objeto');
INSERT INTO OrigenObjeto (Codigo, Nombre, OrigenDatos) VALUES (1, 'SAP', NULL);
INSERT INTO ObjetoSAP (Nombre, TipoDIAPI) VALUES ('oBusinessPartners', 'BusinessPartners'), ('oInvoices', 'Documents'),
    ('oItems', 'Items'), ('oOrders', 'Documents');

-- An object with its kind's name and its full name: the DI API type name for an SAP object, else the kind's name
CREATE VIEW VistaObjeto AS
SELECT o.Codigo, o.Nombre, o.Descripcion, o.Padre, k.Nombre AS TipoObjeto,
       COALESCE(s.TipoDIAPI, k.Nombre) AS NombreCompleto, o.Nivel, o.OrigenObjeto
FROM Objeto o
LEFT JOIN TipoObjeto k ON k.Codigo = o.TipoObjeto
LEFT JOIN ObjetoSAP s ON s.Nombre = o.Nombre AND o.OrigenObjeto = 1;

DELIMITER $$

CREATE PROCEDURE pau_BuscarTipoPropiedad(IN NOMBRE VARCHAR(100), OUT CODIGO VARCHAR(8), OUT EXPRESION VARCHAR(100))
BEGIN
    SET CODIGO = (SELECT t.Codigo FROM Tipo t WHERE t.Nombre = NOMBRE);
    SET EXPRESION = (SELECT t.ExpresionRegular FROM Tipo t WHERE t.Nombre = NOMBRE);
END$$

CREATE PROCEDURE pau_Crear_Tipo(IN NOMBRE VARCHAR(100), IN EXPRESIONREGULAR VARCHAR(100), OUT CODIGO VARCHAR(8))
BEGIN
    INSERT INTO Tipo (Nombre, ExpresionRegular) VALUES (NOMBRE, IFNULL(EXPRESIONREGULAR, ''));
    SET CODIGO = LAST_INSERT_ID();
END$$

CREATE PROCEDURE pau_Obtener_Codigo_Tipo_Propiedad(IN NOMBRE VARCHAR(30))
BEGIN
    SELECT k.Codigo FROM TipoPropiedad k WHERE k.Nombre = NOMBRE;
END$$

CREATE PROCEDURE pau_Obtener_Codigo_Tipo_Objeto(IN NOMBRE VARCHAR(30))
BEGIN
    SELECT k.Codigo FROM TipoObjeto k WHERE k.Nombre = NOMBRE;
END$$

CREATE PROCEDURE pau_Crear_OrigenDatos(IN NOMBRE VARCHAR(100), IN DESCRIPCION VARCHAR(255), IN CADENACONEXION VARCHAR(500),
    OUT CODIGOORIGEN VARCHAR(8))
BEGIN
    INSERT INTO OrigenDatos (Nombre, Descripcion, CadenaConexion) VALUES (NOMBRE, DESCRIPCION, CADENACONEXION);
    INSERT INTO OrigenObjeto (Nombre, OrigenDatos) VALUES (NOMBRE, LAST_INSERT_ID());
    SET CODIGOORIGEN = LAST_INSERT_ID();
END$$

CREATE PROCEDURE pau_Consultar_OrigenObjeto(IN CODIGOFUENTEDATOS VARCHAR(8), OUT CODIGOORIGEN VARCHAR(8))
BEGIN
    SET CODIGOORIGEN = (SELECT MIN(g.Codigo) FROM OrigenObjeto g WHERE g.OrigenDatos = CODIGOFUENTEDATOS);
END$$

CREATE PROCEDURE pau_Crear_OrigenObjeto(IN NOMBRE VARCHAR(100), IN CODIGOFUENTEDATOS VARCHAR(8), OUT CODIGO VARCHAR(8))
BEGIN
    INSERT INTO OrigenObjeto (Nombre, OrigenDatos) VALUES (NOMBRE, CODIGOFUENTEDATOS);
    SET CODIGO = LAST_INSERT_ID();
END$$

CREATE PROCEDURE pau_Actualizar_OrigenDatos(IN CODIGO VARCHAR(8), IN NOMBRE VARCHAR(100), IN DESCRIPCION VARCHAR(255),
    IN CADENACONEXION VARCHAR(500), OUT CODIGOORIGEN VARCHAR(8))
BEGIN
    SET CODIGOORIGEN = (SELECT MIN(g.Codigo) FROM OrigenObjeto g WHERE g.OrigenDatos = CODIGO);
    UPDATE OrigenDatos d SET d.Nombre = NOMBRE, d.Descripcion = DESCRIPCION, d.CadenaConexion = CADENACONEXION
    WHERE d.Codigo = CODIGO;
END$$

CREATE PROCEDURE pau_Buscar_OrigenDatos(IN NOMBRE VARCHAR(100))
BEGIN
    SELECT d.Codigo, d.Nombre, d.Descripcion, d.CadenaConexion FROM OrigenDatos d WHERE d.Nombre = NOMBRE;
END$$

CREATE PROCEDURE pau_Buscar_Objetos(IN CODIGOFUENTEDATOS VARCHAR(8))
BEGIN
    SELECT v.Codigo, v.Nombre, v.Descripcion, v.TipoObjeto, v.NombreCompleto
    FROM VistaObjeto v JOIN OrigenObjeto g ON g.Codigo = v.OrigenObjeto
    WHERE g.OrigenDatos = CODIGOFUENTEDATOS ORDER BY v.Codigo;
END$$

CREATE PROCEDURE pau_Buscar_Propiedades(IN CODIGOBJETO VARCHAR(8))
BEGIN
    SELECT p.Codigo, p.Nombre, p.Descripcion, p.Longitud, t.Codigo, t.Nombre, t.ExpresionRegular, k.Nombre
    FROM Propiedad p LEFT JOIN Tipo t ON t.Codigo = p.Tipo LEFT JOIN TipoPropiedad k ON k.Codigo = p.TipoPropiedad
    WHERE p.Objeto = CODIGOBJETO ORDER BY p.Codigo;
END$$

CREATE PROCEDURE pau_Consultar_OrigenDatos()
BEGIN
    SELECT d.Codigo AS `Código`, d.Nombre, d.Descripcion AS `Descripción`, d.CadenaConexion AS `Cadena de Conexión`
    FROM OrigenDatos d ORDER BY d.Codigo;
    SELECT g.Codigo AS `Código`, g.Nombre, g.OrigenDatos AS `Código Origen de Datos` FROM OrigenObjeto g ORDER BY g.Codigo;
    SELECT o.Codigo AS `Código`, o.Nombre, o.Descripcion AS `Descripción`, o.OrigenObjeto AS `Código Origen de Objeto`
    FROM Objeto o ORDER BY o.Codigo;
    SELECT p.Codigo AS `Código`, p.Nombre, p.Descripcion AS `Descripción`, p.Longitud, p.Objeto, p.Tipo
    FROM Propiedad p ORDER BY p.Codigo;
    SELECT t.Codigo AS `Código`, t.Nombre, t.ExpresionRegular AS `Expresión Regular` FROM Tipo t ORDER BY t.Codigo;
    SELECT 'Orígenes de Datos', 'Orígenes de Objetos', 'Objetos', 'Propiedades', 'Tipos';
END$$

CREATE PROCEDURE pau_Crear_Objeto(IN NOMBRE VARCHAR(100), IN DESCRIPCION VARCHAR(255), IN CODIGORIGEN VARCHAR(8),
    IN CODIGOTIPOBJETO VARCHAR(8), IN CODIGOBJETOPADRE VARCHAR(8), OUT CODIGO VARCHAR(8))
BEGIN
    INSERT INTO Objeto (Nombre, Descripcion, OrigenObjeto, TipoObjeto, Padre)
    VALUES (NOMBRE, DESCRIPCION, CODIGORIGEN, CODIGOTIPOBJETO, NULLIF(CODIGOBJETOPADRE, ''));
    SET CODIGO = LAST_INSERT_ID();
END$$

CREATE PROCEDURE pau_Actualizar_Objeto(IN CODIGO VARCHAR(8), IN NOMBRE VARCHAR(100), IN DESCRIPCION VARCHAR(255),
    IN CODIGOTIPOBJETO VARCHAR(8))
BEGIN
    UPDATE Objeto o SET o.Nombre = NOMBRE, o.Descripcion = DESCRIPCION, o.TipoObjeto = CODIGOTIPOBJETO WHERE o.Codigo = CODIGO;
END$$

CREATE PROCEDURE pau_Borrar_Objeto(IN CODIGO VARCHAR(8))
BEGIN
    DELETE FROM Propiedad WHERE Propiedad.Objeto = CODIGO;
    DELETE FROM Objeto WHERE Objeto.Codigo = CODIGO;
END$$

CREATE PROCEDURE pau_Objeto(IN NOMBRE VARCHAR(100), IN DESCRIPCION VARCHAR(255), IN CODIGORIGEN VARCHAR(8),
    IN CODIGOTIPOBJETO VARCHAR(8), IN CODIGOBJETOPADRE VARCHAR(8), IN NIVEL VARCHAR(8), OUT CODIGO VARCHAR(8))
BEGIN
    SET CODIGO = (SELECT MIN(o.Codigo) FROM Objeto o WHERE o.Nombre = NOMBRE AND o.OrigenObjeto = CODIGORIGEN);
    IF CODIGO IS NULL THEN
        INSERT INTO Objeto (Nombre, Descripcion, OrigenObjeto, TipoObjeto, Padre, Nivel)
        VALUES (NOMBRE, DESCRIPCION, CODIGORIGEN, CODIGOTIPOBJETO, NULLIF(CODIGOBJETOPADRE, ''), IFNULL(NIVEL, 0));
        SET CODIGO = LAST_INSERT_ID();
    ELSE
        UPDATE Objeto o SET o.Descripcion = DESCRIPCION, o.TipoObjeto = CODIGOTIPOBJETO,
            o.Padre = NULLIF(CODIGOBJETOPADRE, ''), o.Nivel = IFNULL(NIVEL, 0)
        WHERE o.Codigo = CODIGO;
    END IF;
END$$

CREATE PROCEDURE pau_Crear_Propiedad(IN NOMBRE VARCHAR(100), IN DESCRIPCION VARCHAR(255), IN CODIGOBJETO VARCHAR(8),
    IN CODIGOTIPO VARCHAR(8), IN CODIGOTIPOPROPIEDAD VARCHAR(8), IN LONGITUD INT, OUT CODIGO VARCHAR(8))
BEGIN
    INSERT INTO Propiedad (Nombre, Descripcion, Objeto, Tipo, TipoPropiedad, Longitud)
    VALUES (NOMBRE, DESCRIPCION, CODIGOBJETO, CODIGOTIPO, CODIGOTIPOPROPIEDAD, LONGITUD);
    SET CODIGO = LAST_INSERT_ID();
END$$

CREATE PROCEDURE pau_Actualizar_Propiedad(IN CODIGO VARCHAR(8), IN NOMBRE VARCHAR(100), IN DESCRIPCION VARCHAR(255),
    IN CODIGOTIPO VARCHAR(8), IN CODIGOTIPOPROPIEDAD VARCHAR(8), IN LONGITUD INT)
BEGIN
    UPDATE Propiedad p SET p.Nombre = NOMBRE, p.Descripcion = DESCRIPCION, p.Tipo = CODIGOTIPO,
        p.TipoPropiedad = CODIGOTIPOPROPIEDAD, p.Longitud = LONGITUD
    WHERE p.Codigo = CODIGO;
END$$

CREATE PROCEDURE pau_Borrar_Propiedad(IN CODIGO VARCHAR(8))
BEGIN
    DELETE FROM Propiedad WHERE Propiedad.Codigo = CODIGO;
END$$

CREATE PROCEDURE pau_Propiedad(IN NOMBRE VARCHAR(100), IN DESCRIPCION VARCHAR(255), IN CODIGOBJETO VARCHAR(8),
    IN CODIGOTIPO VARCHAR(8), IN CODIGOTIPOPROPIEDAD VARCHAR(8), IN LONGITUD INT, OUT CODIGO VARCHAR(8))
BEGIN
    SET CODIGO = (SELECT MIN(p.Codigo) FROM Propiedad p WHERE p.Nombre = NOMBRE AND p.Objeto = CODIGOBJETO);
    IF CODIGO IS NULL THEN
        INSERT INTO Propiedad (Nombre, Descripcion, Objeto, Tipo, TipoPropiedad, Longitud)
        VALUES (NOMBRE, DESCRIPCION, CODIGOBJETO, CODIGOTIPO, CODIGOTIPOPROPIEDAD, LONGITUD);
        SET CODIGO = LAST_INSERT_ID();
    ELSE
        UPDATE Propiedad p SET p.Descripcion = DESCRIPCION, p.Tipo = CODIGOTIPO, p.TipoPropiedad = CODIGOTIPOPROPIEDAD,
            p.Longitud = LONGITUD
        WHERE p.Codigo = CODIGO;
    END IF;
END$$

CREATE PROCEDURE pau_Buscar_Objeto(IN CODIGO VARCHAR(8))
BEGIN
    SELECT v.Nombre, v.Descripcion, v.Padre, v.TipoObjeto, v.NombreCompleto, v.Nivel FROM VistaObjeto v WHERE v.Codigo = CODIGO;
END$$

CREATE PROCEDURE pau_Buscar_Propiedad(IN CODIGO VARCHAR(8))
BEGIN
    SELECT t.Nombre, p.Nombre FROM Propiedad p LEFT JOIN Tipo t ON t.Codigo = p.Tipo WHERE p.Codigo = CODIGO;
END$$

CREATE PROCEDURE pau_ConsultarObjectTypes()
BEGIN
    SELECT s.Nombre, s.TipoDIAPI FROM ObjetoSAP s ORDER BY s.Nombre;
END$$

CREATE PROCEDURE pau_Buscar_Relacion(IN NOMBRE VARCHAR(100))
BEGIN
    SELECT s.TipoDIAPI FROM ObjetoSAP s WHERE s.Nombre = NOMBRE;
END$$

DELIMITER ;
