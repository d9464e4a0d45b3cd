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

-- Synchronizations: state 2 is the started one (at most one synchronization at a time)
CREATE TABLE EstadoSincronizacion (Codigo INT PRIMARY KEY, Nombre VARCHAR(30) NOT NULL);
CREATE TABLE Sincronizacion (Codigo INT AUTO_INCREMENT PRIMARY KEY, Nombre VARCHAR(100) NOT NULL UNIQUE,
    Descripcion VARCHAR(255), Sentido VARCHAR(30), OrigenDatos INT, Estado INT);
CREATE TABLE RelacionObjeto (Codigo INT AUTO_INCREMENT PRIMARY KEY, Sincronizacion INT NOT NULL, ObjetoSAP INT NOT NULL,
    ObjetoFuente INT, Adicionar BOOLEAN NOT NULL, Actualizar BOOLEAN NOT NULL, Borrar BOOLEAN NOT NULL, Estado BOOLEAN NOT NULL);
CREATE TABLE RelacionPropiedad (Codigo INT AUTO_INCREMENT PRIMARY KEY, RelacionObjeto INT NOT NULL, PropiedadSAP INT NOT NULL,
    PropiedadFuente INT, ValorDefecto VARCHAR(255), Estado BOOLEAN NOT NULL, Obligatorio VARCHAR(10));

-- Log of the synchronized objects, with the keys of each entry
CREATE TABLE Log (Codigo INT AUTO_INCREMENT PRIMARY KEY, Nombre VARCHAR(100), Resultado BOOLEAN NOT NULL,
    Comentario VARCHAR(1000), Sincronizacion INT, Objeto VARCHAR(100), Operacion VARCHAR(20), Sentido VARCHAR(30),
    Fecha DATETIME NOT NULL);
CREATE TABLE LlaveLog (Codigo INT AUTO_INCREMENT PRIMARY KEY, Nombre VARCHAR(100), Valor VARCHAR(255), Log INT NOT NULL);

INSERT INTO TipoObjeto (Nombre) VALUES ('Objeto'), ('TablaUsuario'), ('Tabla');
INSERT INTO TipoPropiedad (Nombre) VALUES ('Propiedad'), ('Columna'), ('CampoUsuario'), ('Objeto');
INSERT INTO OrigenObjeto (Codigo, Nombre, OrigenDatos) VALUES (1, 'SAP', NULL);
INSERT INTO ObjetoSAP (Nombre, TipoDIAPI) VALUES ('oBusinessPartners', 'BusinessPartners'), ('oInvoices', 'Documents'),
    ('oItems', 'Items'), ('oOrders', 'Documents');
INSERT INTO EstadoSincronizacion (Codigo, Nombre) VALUES (1, 'Detenida'), (2, 'Iniciada');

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

CREATE PROCEDURE pau_ConsultarArbolSincronizacion()
BEGIN
    SELECT s.Codigo, s.Nombre, e.Nombre, o.Nombre, o.Nivel, pa.Nombre, f.Nombre
    FROM Sincronizacion s LEFT JOIN EstadoSincronizacion e ON e.Codigo = s.Estado
    LEFT JOIN RelacionObjeto r ON r.Sincronizacion = s.Codigo
    LEFT JOIN Objeto o ON o.Codigo = r.ObjetoSAP
    LEFT JOIN Objeto pa ON pa.Codigo = o.Padre
    LEFT JOIN Objeto f ON f.Codigo = r.ObjetoFuente
    ORDER BY s.Nombre, o.Nivel, r.Codigo;
END$$

CREATE PROCEDURE pau_Crear_Sincronizacion(IN CODIGOENTRADA VARCHAR(8), IN NOMBRE VARCHAR(100), IN DESCRIPCION VARCHAR(255),
    IN SENTIDO VARCHAR(30), IN FUENTE VARCHAR(8), IN ESTADO VARCHAR(8), OUT CODIGO INT, OUT ENCONTRADO INT)
BEGIN
    SET CODIGO = NULLIF(CODIGOENTRADA, '');
    IF EXISTS (SELECT 1 FROM Sincronizacion s WHERE s.Nombre = NOMBRE AND (CODIGO IS NULL OR s.Codigo <> CODIGO)) THEN
        SET ENCONTRADO = 1;
    ELSEIF CODIGO IS NULL THEN
        INSERT INTO Sincronizacion (Nombre, Descripcion, Sentido, OrigenDatos, Estado)
        VALUES (NOMBRE, DESCRIPCION, SENTIDO, NULLIF(FUENTE, ''), ESTADO);
        SET CODIGO = LAST_INSERT_ID(), ENCONTRADO = 0;
    ELSE
        UPDATE Sincronizacion s SET s.Nombre = NOMBRE, s.Descripcion = DESCRIPCION, s.Sentido = SENTIDO, s.OrigenDatos = NULLIF(FUENTE, '')
        WHERE s.Codigo = CODIGO;
        SET ENCONTRADO = 0;
    END IF;
END$$

CREATE PROCEDURE pau_Borrar_Relacion_Objeto(IN SINCRONIZACION VARCHAR(8))
BEGIN
    DELETE p FROM RelacionPropiedad p JOIN RelacionObjeto r ON r.Codigo = p.RelacionObjeto WHERE r.Sincronizacion = SINCRONIZACION;
    DELETE FROM RelacionObjeto WHERE RelacionObjeto.Sincronizacion = SINCRONIZACION;
END$$

CREATE PROCEDURE pau_Crear_Relacion_Objeto(IN SINCRONIZACION VARCHAR(8), IN OBJETOSAP VARCHAR(8), IN OBJETOFUENTE VARCHAR(8),
    IN ADICIONAR BOOLEAN, IN ACTUALIZAR BOOLEAN, IN BORRAR BOOLEAN, IN ESTADO BOOLEAN, OUT CODIGO VARCHAR(8))
BEGIN
    INSERT INTO RelacionObjeto (Sincronizacion, ObjetoSAP, ObjetoFuente, Adicionar, Actualizar, Borrar, Estado)
    VALUES (SINCRONIZACION, OBJETOSAP, NULLIF(OBJETOFUENTE, ''), ADICIONAR, ACTUALIZAR, BORRAR, ESTADO);
    SET CODIGO = LAST_INSERT_ID();
END$$

CREATE PROCEDURE pau_Crear_Relacion_Propiedad(IN PROPIEDADSAP VARCHAR(8), IN PROPIEDADFUENTE VARCHAR(8),
    IN SINCRONIZACIONOBJETO VARCHAR(8), IN VALORDEFECTO VARCHAR(255), IN ESTADO BOOLEAN, IN OBLIGATORIO VARCHAR(10))
BEGIN
    INSERT INTO RelacionPropiedad (RelacionObjeto, PropiedadSAP, PropiedadFuente, ValorDefecto, Estado, Obligatorio)
    VALUES (SINCRONIZACIONOBJETO, PROPIEDADSAP, NULLIF(PROPIEDADFUENTE, ''), VALORDEFECTO, ESTADO, OBLIGATORIO);
END$$

CREATE PROCEDURE pau_Consultar_Sincronizacion(IN SINCRONIZACION VARCHAR(100))
BEGIN
    SELECT s.Codigo, s.Descripcion, s.Estado, s.Sentido, s.OrigenDatos, d.Nombre
    FROM Sincronizacion s LEFT JOIN OrigenDatos d ON d.Codigo = s.OrigenDatos WHERE s.Nombre = SINCRONIZACION;
END$$

CREATE PROCEDURE pau_Consultar_Nombre_Estado(IN ESTADO VARCHAR(8), OUT NOMBRE VARCHAR(30))
BEGIN
    SET NOMBRE = (SELECT e.Nombre FROM EstadoSincronizacion e WHERE e.Codigo = ESTADO);
END$$

CREATE PROCEDURE pau_Consultar_Relacion_Objeto(IN SINCRONIZACION VARCHAR(8))
BEGIN
    SELECT r.Codigo, r.ObjetoSAP, r.ObjetoFuente, r.Adicionar, r.Actualizar, r.Borrar, r.Estado
    FROM RelacionObjeto r JOIN Objeto o ON o.Codigo = r.ObjetoSAP
    WHERE r.Sincronizacion = SINCRONIZACION ORDER BY o.Nivel, r.Codigo;
END$$

CREATE PROCEDURE Buscar_Relacion_Propiedades(IN CODIGORELACION VARCHAR(8))
BEGIN
    SELECT p.Codigo, rp.PropiedadFuente, rp.Estado, rp.Obligatorio, rp.ValorDefecto, rp.RelacionObjeto,
           p.Nombre, p.Descripcion, p.Longitud, k.Nombre, t.Codigo, t.Nombre
    FROM RelacionPropiedad rp JOIN Propiedad p ON p.Codigo = rp.PropiedadSAP
    LEFT JOIN TipoPropiedad k ON k.Codigo = p.TipoPropiedad LEFT JOIN Tipo t ON t.Codigo = p.Tipo
    WHERE rp.RelacionObjeto = CODIGORELACION ORDER BY rp.Codigo;
END$$

CREATE PROCEDURE pau_Borrar_Sincronizacion(IN SINCRONIZACION VARCHAR(100), OUT ESTADO INT)
BEGIN
    DECLARE codigoSincronizacion INT DEFAULT (SELECT s.Codigo FROM Sincronizacion s WHERE s.Nombre = SINCRONIZACION);
    IF codigoSincronizacion IS NULL THEN
        SET ESTADO = 0;
    ELSE
        CALL pau_Borrar_Relacion_Objeto(codigoSincronizacion);
        DELETE FROM Sincronizacion WHERE Sincronizacion.Codigo = codigoSincronizacion;
        SET ESTADO = 1;
    END IF;
END$$

CREATE PROCEDURE pau_Consultar_Sincronizaciones_Busqueda(IN PARAMETRO VARCHAR(100), IN CRITERIO VARCHAR(30))
BEGIN
    SELECT s.Codigo AS `Código`, s.Nombre, s.Descripcion AS `Descripción`, s.Sentido, e.Nombre AS Estado, d.Nombre AS Fuente
    FROM Sincronizacion s LEFT JOIN EstadoSincronizacion e ON e.Codigo = s.Estado LEFT JOIN OrigenDatos d ON d.Codigo = s.OrigenDatos
    WHERE IFNULL(PARAMETRO, '') = ''
       OR CASE CRITERIO WHEN 'Nombre' THEN s.Nombre WHEN 'Descripcion' THEN s.Descripcion WHEN 'Sentido' THEN s.Sentido
                        WHEN 'Estado' THEN e.Nombre WHEN 'Fuente' THEN d.Nombre END LIKE CONCAT('%', PARAMETRO, '%')
    ORDER BY s.Nombre;
END$$

CREATE PROCEDURE pau_Consultar_Sincronizaciones()
BEGIN
    SELECT s.Codigo, s.Nombre FROM Sincronizacion s ORDER BY s.Nombre;
END$$

CREATE PROCEDURE pau_Actualizar_Relacion_Objeto(IN CODIGO VARCHAR(8), IN ESTADO BOOLEAN)
BEGIN
    UPDATE RelacionObjeto r SET r.Estado = ESTADO WHERE r.Codigo = CODIGO;
END$$

CREATE PROCEDURE pau_Actualizar_Relacion_Propiedad(IN SINCRONIZACIONOBJETO VARCHAR(8), IN PROPIEDADSAP VARCHAR(8),
    IN PROPIEDADFUENTE VARCHAR(8), IN ESTADO BOOLEAN)
BEGIN
    UPDATE RelacionPropiedad rp SET rp.Estado = ESTADO
    WHERE rp.RelacionObjeto = SINCRONIZACIONOBJETO AND rp.PropiedadSAP = PROPIEDADSAP AND rp.PropiedadFuente = PROPIEDADFUENTE;
END$$

CREATE PROCEDURE pau_Actualizar_Estado_Sincronizacion(IN ESTADO VARCHAR(8), IN SINCRONIZACION VARCHAR(8), OUT ESTADOACTUALIZACION INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Sincronizacion s WHERE s.Codigo = SINCRONIZACION)
       OR (ESTADO = 2 AND EXISTS (SELECT 1 FROM Sincronizacion s WHERE s.Estado = 2 AND s.Codigo <> SINCRONIZACION)) THEN
        SET ESTADOACTUALIZACION = 1;
    ELSE
        UPDATE Sincronizacion s SET s.Estado = ESTADO WHERE s.Codigo = SINCRONIZACION;
        SET ESTADOACTUALIZACION = 2;
    END IF;
END$$

-- The started synchronization (SAP events): its active relations whose SAP object is named OBJETO
-- and whose flag for the operation (Add, Update, Delete) is set
CREATE VIEW VistaRelacionIniciada AS
SELECT r.Codigo, s.Sentido, o.Nombre AS ObjetoSAP, f.Nombre AS ObjetoFuente, r.Adicionar, r.Actualizar, r.Borrar
FROM RelacionObjeto r JOIN Sincronizacion s ON s.Codigo = r.Sincronizacion
JOIN Objeto o ON o.Codigo = r.ObjetoSAP LEFT JOIN Objeto f ON f.Codigo = r.ObjetoFuente
WHERE s.Estado = 2 AND r.Estado$$

CREATE FUNCTION fau_Operacion_Permitida(OPERACION VARCHAR(20), ADICIONAR BOOLEAN, ACTUALIZAR BOOLEAN, BORRAR BOOLEAN)
RETURNS BOOLEAN DETERMINISTIC
RETURN (OPERACION = 'Add' AND ADICIONAR) OR (OPERACION = 'Update' AND ACTUALIZAR) OR (OPERACION = 'Delete' AND BORRAR)$$

CREATE PROCEDURE pau_Consultar_Existencia_Sincronizacion_Activa(IN OBJETO VARCHAR(100), IN OPERACION VARCHAR(20), IN SENTIDO VARCHAR(30))
BEGIN
    SELECT COUNT(*) FROM VistaRelacionIniciada v
    WHERE v.ObjetoSAP = OBJETO AND v.Sentido = SENTIDO AND fau_Operacion_Permitida(OPERACION, v.Adicionar, v.Actualizar, v.Borrar);
END$$

CREATE PROCEDURE pau_Consultar_Sincronizacion_Iniciada()
BEGIN
    SELECT s.Codigo, s.Descripcion, s.Nombre, s.Sentido, s.OrigenDatos, d.Nombre, s.Estado
    FROM Sincronizacion s LEFT JOIN OrigenDatos d ON d.Codigo = s.OrigenDatos WHERE s.Estado = 2;
END$$

CREATE PROCEDURE pau_Consultar_Existencia_ReSincronizacion(IN OBJETO VARCHAR(100), IN OPERACION VARCHAR(20), IN SENTIDO VARCHAR(30))
BEGIN
    SELECT COUNT(*) FROM Log l JOIN Sincronizacion s ON s.Codigo = l.Sincronizacion AND s.Estado = 2
    WHERE NOT l.Resultado AND l.Objeto = OBJETO AND l.Operacion = OPERACION AND l.Sentido = SENTIDO;
END$$

CREATE PROCEDURE pau_Obtener_Objeto_Correspondiente_Sincronizacion_Activa(IN NOMBRE VARCHAR(100), IN OPERACION VARCHAR(20))
BEGIN
    SELECT MIN(v.ObjetoFuente) FROM VistaRelacionIniciada v
    WHERE v.ObjetoSAP = NOMBRE AND fau_Operacion_Permitida(OPERACION, v.Adicionar, v.Actualizar, v.Borrar);
END$$

CREATE PROCEDURE pau_Almacenar_Log(IN NOMBRE VARCHAR(100), IN RESULTADO BOOLEAN, IN COMENTARIO VARCHAR(1000),
    IN SINCRONIZACION VARCHAR(8), IN OBJETO VARCHAR(100), IN OPERACION VARCHAR(20), IN SENTIDO VARCHAR(30), OUT CODIGO VARCHAR(8))
BEGIN
    INSERT INTO Log (Nombre, Resultado, Comentario, Sincronizacion, Objeto, Operacion, Sentido, Fecha)
    VALUES (NOMBRE, RESULTADO, COMENTARIO, NULLIF(SINCRONIZACION, ''), OBJETO, OPERACION, SENTIDO, NOW());
    SET CODIGO = LAST_INSERT_ID();
END$$

CREATE PROCEDURE pau_Almacenar_LlaveLog(IN NOMBRE VARCHAR(100), IN VALOR VARCHAR(255), IN LOG VARCHAR(8))
BEGIN
    INSERT INTO LlaveLog (Nombre, Valor, Log) VALUES (NOMBRE, VALOR, LOG);
END$$

CREATE PROCEDURE pau_Consultar_Log(IN OBJETO VARCHAR(100), IN FECHAINICIAL VARCHAR(10), IN FECHAFINAL VARCHAR(10),
    IN SINCRONIZACION VARCHAR(8), IN ESTADO BOOLEAN)
BEGIN
    SELECT l.Codigo, l.Nombre, l.Resultado, l.Comentario, l.Sincronizacion, l.Objeto, l.Operacion, l.Sentido, l.Fecha
    FROM Log l
    WHERE (IFNULL(OBJETO, '') = '' OR l.Objeto = OBJETO)
      AND (IFNULL(FECHAINICIAL, '') = '' OR DATE(l.Fecha) >= FECHAINICIAL)
      AND (IFNULL(FECHAFINAL, '') = '' OR DATE(l.Fecha) <= FECHAFINAL)
      AND (IFNULL(SINCRONIZACION, '') = '' OR l.Sincronizacion = SINCRONIZACION)
      AND l.Resultado = ESTADO
    ORDER BY l.Fecha, l.Codigo;
END$$

DELIMITER ;
