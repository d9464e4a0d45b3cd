/*
 * Carries one log entry for a synchronization step: identifiers, a success flag, a comment, start
 * and end dates, direction and a key dictionary. Every property is a plain get/set with no checks,
 * and the constructor only prepares Llaves.
 */
using System;
using System.Collections.Generic;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs
{
    public class LogVO
    {
        private String codigo;
        private String nombre;
        /// <summary>
        /// A new entry starts with Resultado false until a caller sets it.
        /// </summary>
        private Boolean resultado;
        private String comentario;
        private String sincronizacion;
        private String objeto;

        private String operacion;

        /// <summary>
        /// Both dates are stored as text, so no parsing or range check happens here and their
        /// format is whatever the caller writes.
        /// </summary>
        private String fechainicial;
        private String fechafinal;

        private String sentido;
        /// <summary>
        /// Keys map names to arbitrary values; Dictionary.Add with a repeated name throws, while
        /// the indexer overwrites.
        /// </summary>
        private Dictionary<String, Object> llaves;

        public string Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }

        public string Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }

        public bool Resultado
        {
            get { return resultado; }
            set { resultado = value; }
        }

        public string Comentario
        {
            get { return comentario; }
            set { comentario = value; }
        }

        public string Sincronizacion
        {
            get { return sincronizacion; }
            set { sincronizacion = value; }
        }

        public string Objeto
        {
            get { return objeto; }
            set { objeto = value; }
        }

        public string Fechainicial
        {
            get { return fechainicial; }
            set { fechainicial = value; }
        }

        public string Fechafinal
        {
            get { return fechafinal; }
            set { fechafinal = value; }
        }

        public Dictionary<String, Object> Llaves
        {
            get { return llaves; }
            set { llaves = value; }
        }

        public string Operacion
        {
            get { return operacion; }
            set { operacion = value; }
        }

        public string Sentido
        {
            get { return sentido; }
            set { sentido = value; }
        }

        public LogVO()
        {
            // Llaves starts empty rather than null, so callers can add keys right away.
            Llaves = new Dictionary<string, object>();
        }
    }
}
