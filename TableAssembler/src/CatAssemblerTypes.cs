using GarleRio.Mux.CommonTypes;

namespace TableAssembler
{
}
