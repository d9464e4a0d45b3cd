/*
 * Describes one synchronization: code, name, description, state, direction, its data source and
 * its objects keyed by string. The constructor creates an empty OrigenDatosVO and an empty
 * dictionary, so callers can fill both without null checks. The other fields stay null until set.
 */
using System;
using System.Collections.Generic;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs
{
    public class SincronizacionVO
    {
        private string codigo;
        private string nombre;
        private string descripcion;
        private string estado;
        private string sentido;
        private OrigenDatosVO fuentedatos;
        /// <summary>
        /// Object names must be unique: Dictionary.Add with an existing key throws
        /// ArgumentException.
        /// </summary>
        private Dictionary<String, ObjetoVO> objetos;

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

        public string Descripcion
        {
            get { return descripcion; }
            set { descripcion = value; }
        }

        public string Estado
        {
            get { return estado; }
            set { estado = value; }
        }

        public string Sentido
        {
            get { return sentido; }
            set { sentido = value; }
        }

        public OrigenDatosVO FuenteDatos
        {
            get { return fuentedatos; }
            set { fuentedatos = value; }
        }

        public Dictionary<String, ObjetoVO> Objetos
        {
            get { return objetos; }
            set { objetos = value; }
        }


        public SincronizacionVO()
        {
            // Replacing FuenteDatos or Objetos through their setters can bring null back, because
            // the setters do no checks.
            FuenteDatos = new OrigenDatosVO();
            Objetos = new Dictionary<string, ObjetoVO>();
        }
    }
}
