/*
 * Data shapes for the Trimble Ag organization API. There are empty marker classes, and a shared
 * Resource base with id, name, retirement flag, change time and links. Per-kind subclasses point
 * to their parent by id: farm to client, field to farm, boundary, guidance line, landmark and crop
 * zone to field, and operation to crop zone. Small records hold a creation result and sensor
 * samples.
 */
using System;
using System.Collections.Generic;

namespace Teltano.TRIMBLE.AgAPI.Models
{
    // Listas pedidas por GetResource<T> (o nome do tipo escolhe o recurso)
    public class Clients { }
    public class Farms { }
    public class Fields { }
    public class Boundaries { }
    public class GuidanceLines { }
    public class Landmarks { }
    public class CropZones { }
    public class FieldOperations { }
    public class Files { }

    public class Organization
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Campos comuns dos objetos de uma organização
    /// </summary>
    public class Resource
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsRetired { get; set; }
        public DateTime ModifiedAt { get; set; }
        /// <summary>
        /// Links is an untyped object, so it holds whatever the deserializer builds for that
        /// member.
        /// </summary>
        public object Links { get; set; }
    }

    public class Client : Resource { }

    public class Farm : Resource
    {
        public string ClientId { get; set; }
        public string ClientName { get; set; }
    }

    public class Field : Resource
    {
        public string FarmId { get; set; }
        public string FarmName { get; set; }
        public double Area { get; set; }
    }

    public class Boundary : Resource
    {
        public string FieldId { get; set; }
        /// <summary>
        /// Declared as the Geometry base type, so GeometryConverter, when registered with the
        /// serializer, yields the subclass that matches the JSON type.
        /// </summary>
        public Geometry Geometry { get; set; }
    }

    public class GuidanceLine : Resource
    {
        public string FieldId { get; set; }
        public string Type { get; set; }
        public Geometry Geometry { get; set; }
    }

    public class Landmark : Resource
    {
        public string FieldId { get; set; }
        public Geometry Geometry { get; set; }
    }

    public class CropZone : Resource
    {
        public string FieldId { get; set; }
    }

    public class FieldOperation : Resource
    {
        public string CropZoneId { get; set; }
        public string OperationType { get; set; }
    }

    public class File : Resource
    {
        public FileDataType Type { get; set; }
    }

    /// <summary>
    /// The values are 0 and 1 in declaration order. Reordering them changes what numeric values map
    /// to.
    /// </summary>
    public enum FileDataType { AgGPSBoundaries, AgData }

    /// <summary>
    /// Resposta de uma criação: o id do novo objeto
    /// </summary>
    public class Result
    {
        /// <summary>
        /// Lowercase, unlike Resource.Id. Json.NET matches member names without regard to case when
        /// reading, so either casing in the response fills it.
        /// </summary>
        public string id { get; set; }
        public object Links { get; set; }
    }

    public class SensorValue
    {
        public string Key { get; set; }
        public string Unit { get; set; }
        public double Value { get; set; }
    }

    public class LayerSample
    {
        public Geometry Geometry { get; set; }
        public DateTime CreatedAt { get; set; }
        public List<SensorValue> SensorValues { get; set; }
    }
}
